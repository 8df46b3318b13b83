/*
 * The state of a model pack that the store sells: while locked its items show a lock, while hidden
 * they are left out of the panel. Obtaining a store product's contents unlocks and shows them.
 */
namespace RenreRia.DressOrganization
{
public class TallenorDressModelPackConfigurationData
{
    public TallenorDressModelPackConfigurationData(bool pIsLocked, bool pIsHidden)
    {
        IsLocked = pIsLocked;
        IsHidden = pIsHidden;
    }

    public bool IsLocked
    {
        get;
        set;
    }

    public bool IsHidden
    {
        get;
        set;
    }
}

}
