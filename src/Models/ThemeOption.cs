/*
 * Groups the resource ids and the tint value that describe one theme choice.
 */
namespace ShrimpleSearch.Models
{
    public class ThemeOption
    {
        public int BackgroundResourceId { get; set; }

        public int ThemeResourceId { get; set; }

        public int SelectedDrawableResourceId { get; set; }

        public int SelectedDrawableTint { get; set; }
    }
}
