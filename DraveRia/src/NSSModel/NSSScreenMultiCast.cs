/*
 * Screen mirror that reports the multicast feature ID, which still maps to core ID 1, and is fixed
 * to mirror mode on the main display.
 */
namespace NSSModel
{
    public class NSSScreenMultiCast : NSSScreenMirror
    {
        public NSSScreenMultiCast()
        {
            m_FeatureID = NSSFeature.FeatureID.kNSSServer_Feature_ScreenMultiCast;
            // Both values equal the field defaults, so these setters return early and post
            // nothing.
            CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;  //NSS-Feature:MultiCast一律存入鏡射
            CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay; //NSS-Feature:MultiCast一律存入MainDisplay
        }
    }
}
