/// <summary>
/// Tip shown for a given time, then closed, then the callback.
/// </summary>
public class showTipPanel_new : showTipPanel
{
    public delegate void OverCallback();

    public void showTalk(int id, float showTime, OverCallback cb)
    {
        show(id, showTime, () => { if (cb != null) cb(); });
    }
}
