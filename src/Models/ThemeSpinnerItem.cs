/*
 * A display name paired with a theme id, shown by its name through ToString.
 */
namespace ShrimpleSearch.Models
{
    public struct ThemeSpinnerItem
    {
        public string DisplayName;
        public int ThemeId;

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
