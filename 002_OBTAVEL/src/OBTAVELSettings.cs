using System;
using UnityEngine;
namespace OBTAVEL
{
    //for EditorOBTAVELSettings
    public abstract class EditorOBTAVELSettingsData : ScriptableObject
    {
        public bool storage_target_platform_bundles_streaming;
        public RuntimePlatform target_editor_platform;
        public bool always_local_url_in_editor = true;
        public bool project_visualisation = true;//вывод текста о непройденных проверках
        public bool check_version_prototype = true;
        public bool allow_clean_core_dll = true;
        public bool allow_asset_bundles_in_editor = true;
        public string path_buffer_bundles = "Assets/BundlesStorage/CompiledBundles";
        public string path_reses_assetbundles = "Assets/BundlesStorage/BundleResources";
        public string name_multilanguage_sounds_folder = "MultiLanguage";
        public string name_nonlanguage_sounds_folder = "NonLanguage";
        public string cis_application_name = string.Empty;
        public string path_game_folder = "Assets/Game";
    }

    public static class EditorOBTAVELSettings
    {
        public const string path_to_editor_settings = "Assets/Game/Scripts/CustomSettings/EditorSettingsData.asset";
        public const string path_sounds_in_resources = "Assets/Resources/Sounds";
        public static EditorOBTAVELSettingsData settings;

        static EditorOBTAVELSettings()
        {
            Init();
        }

        internal static void Init()
        {
        }

        public static T CreateAsset<T>(string path, string typeName) where T : ScriptableObject
        {
            Type type;
            try
            {
                type = AppDomain.CurrentDomain.Load("Assembly-CSharp").GetType(typeName, true);
            }
            catch (Exception ex)
            {
                Utils.LogException(ex, "CreateDataAsset");
                return default(T);
            }
            return (T)ScriptableObject.CreateInstance(type);
        }

        public static RuntimePlatform GetTargetPlatform()
        {
            return Application.platform;
        }

        public static bool AllowedAssetBundles()
        {
            return OBTAVELSettings.settings.asset_bundle_storage_enabled;
        }
    }
}
