/*
 * Groups settings rows under a heading for display; SettingList is itself the list, so Settings
 * hands back the same instance. Each SettingView carries section, name, reference and value text
 * plus address and material-type strings.
 */
using System.Collections.Generic;
using BELVADOR.Models.Sqlite;

namespace BELVADOR.Models.UIModels
{
    public class SettingList : List<SettingView>
    {
        public string Heading { get; set; }

        public List<SettingView> Settings
        {
            get { return this; }
        }
    }

    public class SettingView
    {
        public SettingView()
        {
        }

        public string Section { get; set; }

        public string SettingName { get; set; }

        public string SettingReference { get; set; }

        public string SettingValue { get; set; }

        public string address { get; set; }

        public string materialtypes { get; set; }
    }
}
