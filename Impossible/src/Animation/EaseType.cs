/// <summary>
/// The easings the framework's animations use. Each name is handed to iTween as its "easetype" by
/// ToString(), so every name here is one of iTween's own. In and Out ease in (speeding up) and
/// ease out (slowing down).
/// </summary>
public enum EaseType
{
	linear,
	easeInOutQuad,
	easeOutBounce,
	In,
	Out
}
