/*
 * One step of TallenorDressController's preparation: its share of the whole progress and a
 * function that reports how far the step is (0 to 1).
 */
using System;

namespace RenreRia.DressOrganization
{
public class DressStepProgressData
{
    private float mStepProportion;
    private Func<float> mProgressGetter;

    public DressStepProgressData(float pStepProportion, Func<float> pProgressGetter)
    {
        mStepProportion = pStepProportion;
        mProgressGetter = pProgressGetter;
    }

    public float StepProportion
    {
        get
        {
            return mStepProportion;
        }
    }

    public float StepProgress
    {
        get
        {
            return mProgressGetter();
        }
    }
}

}
