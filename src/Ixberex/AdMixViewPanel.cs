namespace Ixberex
{
    /// <summary>
    /// Base of the game's dialogs that leave only by hiding: the end of the hide closes the panel.
    /// </summary>
    public class AdMixViewPanel : AbstractAnimPanel
    {
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
