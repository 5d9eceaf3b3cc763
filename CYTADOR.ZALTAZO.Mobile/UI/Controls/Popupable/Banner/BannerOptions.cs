/*
 * Holds banner display settings, with TimeOut defaulting to zero. The search-page variant always
 * reports a 90-unit top margin, whatever Margin is set to.
 */
namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;

public class BannerOptions
{
    public virtual string? Title { get; set; }
    public virtual string? Message { get; set; }
    public virtual bool UseMarkdown { get; set; }
    public virtual TimeSpan TimeOut { get; set; } = TimeSpan.Zero;
    public virtual Thickness Margin { get; set; }
}

public class SearchPageBannerOptions : BannerOptions
{
    public override Thickness Margin => new Thickness(0, 90, 0, 0);
}
