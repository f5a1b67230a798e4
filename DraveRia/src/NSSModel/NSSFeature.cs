/*
 * Identifies a sharing feature by the FeatureID enum and maps it to the numeric ID sent in
 * commands and from notification names. Subclasses override the empty virtual start, restart and
 * stop hooks. Each instance is bound to the default NSSServer when it is built.
 */
using System;

namespace NSSModel
{
    public class NSSFeature
    {
        public enum FeatureID
        {
            kNSSServer_Feature_None = 0,
            kNSSServer_Feature_ScreenMirror = 1,// Screen Mirror
            kNSSServer_Feature_ScreenMultiCast = 2, // Screen Multicast
            kNSSServer_Feature_Cam = 3, // Camera
        }

        /// <summary>
        /// Screen multicast returns 1, the same as screen mirror, so commands cannot tell them
        /// apart. Camera returns 2; None and any unlisted value return 0.
        /// </summary>
        public static UInt32 TranslateFeatureID(FeatureID id)
        {
            switch (id)
            {
                case FeatureID.kNSSServer_Feature_None:
                    return 0;
                case FeatureID.kNSSServer_Feature_ScreenMirror:
                    return 1;
                case FeatureID.kNSSServer_Feature_ScreenMultiCast:
                    return 1;// use screen mirror core
                case FeatureID.kNSSServer_Feature_Cam:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only the two exact, case-sensitive names are recognised; any other name, including null,
        /// yields None.
        /// </summary>
        public static FeatureID TranslateFeatureName(string FeatureName)
        {
            if (FeatureName == "PM_Feature_Desktop")
                return FeatureID.kNSSServer_Feature_ScreenMirror;
            else if (FeatureName == "PM_Feature_Cam")
                return FeatureID.kNSSServer_Feature_Cam;
            return FeatureID.kNSSServer_Feature_None;
        }

        /// <summary>
        /// Subclass constructors run after this one, so they may overwrite m_FeatureID, as the
        /// multicast feature does.
        /// </summary>
        public NSSFeature(FeatureID id)
        {
            m_FeatureID = id;
            m_nSSServer = NSSServer.GetDefaultNSSServer();
        }

        public virtual void OnFeatureStart()
        {

        }

        public virtual void OnFeatureDidStart()
        {

        }

        public virtual void OnFeatureRestart()
        {

        }

        public virtual void OnFeatureDidRestart()
        {

        }

        public virtual void OnFeatureStop()
        {

        }

        public virtual void OnFeatureDidStop()
        {

        }

        public FeatureID m_FeatureID;
        public NSSServer m_nSSServer;
    }
}
