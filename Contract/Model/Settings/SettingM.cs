/*
 * Holds one setting as a display name paired with its string value.
 */
namespace Contract.Model.Settings
{
    public class SettingM
    {
        public string DisplayName { get; set; }
        public string Value { get; set; }
    }
}
