/*
 * The light effect shown on a dress item when it is put on. Its object is placed under the item's
 * skinned mesh renderer; its particle systems (whose shapes the prefab sets over the mesh) emit at
 * their own rate times a ratio picked between emitCountRatioMin and emitCountRatioMax when the
 * effect starts. A looped effect goes on until it is destroyed; any other plays once and destroys
 * its object when no particle is left.
 */
using UnityEngine;

namespace RenreRia.DressOrganization
{
[AddComponentMenu("RenreRia/Dress Organization/Skinned Mesh Particle Effect")]
public class TallenorSkinnedMeshParticleEffect : MonoBehaviour
{
    public bool isLooped = false;
    public float emitCountRatioMin = 1f;
    public float emitCountRatioMax = 1f;

    private ParticleSystem[] mParticleSystems;

    void Start()
    {
        float tRatio = Random.Range(emitCountRatioMin, emitCountRatioMax);

        mParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem tParticleSystem in mParticleSystems) {
            tParticleSystem.loop = isLooped;
            tParticleSystem.emissionRate *= tRatio;
            tParticleSystem.Play();
        }
    }

    void Update()
    {
        if (isLooped || mParticleSystems == null) {
            return;
        }

        foreach (ParticleSystem tParticleSystem in mParticleSystems) {
            if (tParticleSystem != null && tParticleSystem.IsAlive()) {
                return;
            }
        }
        Destroy(gameObject);
    }
}

}
