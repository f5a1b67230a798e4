// Stands in for the maker's graphics-hardware checks (the list of excluded hardware configurations and the
// Gen9 media-engine probe) that PanelForm asks before it picks an encoder. This machine has neither: both answer no.
namespace TalviVel
{
    public class UtilityManager
    {
        /// <summary>True when this PC's graphics configuration is on the excluded list.</summary>
        public bool excludeConfigFromList() { return false; }

        /// <summary>True when this PC has a Gen9 media engine.</summary>
        public bool hasMMTGen9() { return false; }
    }
}
