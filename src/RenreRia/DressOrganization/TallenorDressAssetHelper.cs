/*
 * The folders and file extensions of the dress asset bundles. TallenorDressAssetManager builds a
 * bundle's URL as root + folder + path + extension; the model pack bundle data and the icon pack
 * bundle data look for the asset bundles of a pack (models, materials, textures, UI atlases) in
 * the folder of the pack's own bundle, each with its own extension. Folders end with '/'.
 */
namespace RenreRia.DressOrganization
{
public static class TallenorDressAssetHelper
{
    public static string DressBundleInfoDirectory
    {
        get
        {
            return "DressBundles/Info/";
        }
    }

    public static string DressBundleInfoName
    {
        get
        {
            return "dress_global_info";
        }
    }

    public static string DressBundleStylePackDirectory
    {
        get
        {
            return "DressBundles/StylePacks/";
        }
    }

    public static string DressBundleModelPackDirectory
    {
        get
        {
            return "DressBundles/ModelPacks/";
        }
    }

    public static string DressBundleSkinPackDirectory
    {
        get
        {
            return "DressBundles/SkinPacks/";
        }
    }

    public static string DressBundleSlotPackDirectory
    {
        get
        {
            return "DressBundles/SlotPacks/";
        }
    }

    public static string DressBundleBackgroundDirectory
    {
        get
        {
            return "DressBundles/Backgrounds/";
        }
    }

    public static string DressBundleInfoExtension
    {
        get
        {
            return ".info.bundle";
        }
    }

    public static string DressBundleModelExtension
    {
        get
        {
            return ".model.bundle";
        }
    }

    public static string DressBundleTextureExtension
    {
        get
        {
            return ".texture.bundle";
        }
    }

    public static string DressBundleUiAtlasExtension
    {
        get
        {
            return ".uiatlas.bundle";
        }
    }

    public static string DressBundleMaterialExtension
    {
        get
        {
            return ".material.bundle";
        }
    }
}

}
