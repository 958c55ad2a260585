namespace bj210Q {
    internal partial class JiraOperation {
        /// <summary>
        /// The kinds of custom field. The code names them in two spellings (CascadingSelect and
        /// CASCADING_SELECT), so each kind has both, with one value.
        /// </summary>
        public enum Kz {
            None,
            Labels,
            Sprint,
            Project,
            MultiGroupPicker,
            MultiUserPicker,
            UserPicker,
            GroupPicker,
            Select,
            MultiSelect,
            MultiCheckboxes,
            CascadingSelect,
            RadioButtons,
            DateTime,
            TextArea,
            FixVersions,
            Versions,
            Resolution,
            Priority,
            Int,
            Float,
            LABELS = Labels,
            PROJECT = Project,
            MULTIUSERPICKER = MultiUserPicker,
            MULTISELECT = MultiSelect,
            MULTICHECKBOXES = MultiCheckboxes,
            CASCADING_SELECT = CascadingSelect,
            RADIO_BUTTONS = RadioButtons,
            FIXVERSIONS = FixVersions,
            VERSIONS = Versions,
            RESOLUTION = Resolution,
            PRIORITY = Priority,
            INT = Int,
            FLOAT = Float
        }
    }
}
