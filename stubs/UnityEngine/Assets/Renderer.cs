// Stand-in for the Unity engine's renderers and meshes (UnityEngine): Renderer, SkinnedMeshRenderer,
// Mesh. Nothing is drawn. A Renderer keeps its shared materials; reading `material` or `materials`
// gives this renderer its own copies on first use, as the engine does.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
	}

	public class Renderer : Component
	{
		private sealed class MaterialSlots
		{
			public Material[] shared = new Material[0];
			public readonly HashSet<Material> own = new HashSet<Material>();
		}

		private Owned<MaterialSlots> mSlots;

		private MaterialSlots Slots
		{
			get {
				return Owned<MaterialSlots>.Get(ref mSlots, this, () => new MaterialSlots(),
					p => new MaterialSlots { shared = (Material[])p.shared.Clone() });
			}
		}

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get {
				Material[] tShared = Slots.shared;
				return tShared.Length > 0 ? tShared[0] : null;
			}
			set { SetSlot(value, false); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Slots.shared.Clone(); }
			set { Slots.shared = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>This renderer's own copy of its first material, made on first use.</summary>
		public Material material
		{
			get {
				MaterialSlots tSlots = Slots;
				if (tSlots.shared.Length == 0 || tSlots.shared[0] == null)
				{
					return null;
				}
				return Own(tSlots, 0);
			}
			set { SetSlot(value, true); }
		}

		/// <summary>This renderer's own copies of all its materials, made on first use.</summary>
		public Material[] materials
		{
			get {
				MaterialSlots tSlots = Slots;
				Material[] tResult = new Material[tSlots.shared.Length];
				for (int i = 0; i < tResult.Length; i++)
				{
					tResult[i] = tSlots.shared[i] == null ? null : Own(tSlots, i);
				}
				return tResult;
			}
			set {
				MaterialSlots tSlots = Slots;
				tSlots.shared = value != null ? (Material[])value.Clone() : new Material[0];
				foreach (Material tMaterial in tSlots.shared)
				{
					if (tMaterial != null)
					{
						tSlots.own.Add(tMaterial);
					}
				}
			}
		}

		private static Material Own(MaterialSlots pSlots, int pIndex)
		{
			Material tMaterial = pSlots.shared[pIndex];
			if (!pSlots.own.Contains(tMaterial))
			{
				tMaterial = new Material(tMaterial);
				tMaterial.name = pSlots.shared[pIndex].name + " (Instance)";
				pSlots.shared[pIndex] = tMaterial;
				pSlots.own.Add(tMaterial);
			}
			return tMaterial;
		}

		private void SetSlot(Material pMaterial, bool pOwn)
		{
			MaterialSlots tSlots = Slots;
			if (tSlots.shared.Length == 0)
			{
				tSlots.shared = new Material[1];
			}
			tSlots.shared[0] = pMaterial;
			if (pOwn && pMaterial != null)
			{
				tSlots.own.Add(pMaterial);
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		private Transform[] mBones = new Transform[0];

		public Transform[] bones
		{
			get { return (Transform[])mBones.Clone(); }
			set { mBones = value != null ? (Transform[])value.Clone() : new Transform[0]; }
		}

		public Mesh sharedMesh { get; set; }

		public bool updateWhenOffscreen { get; set; }
	}
}
