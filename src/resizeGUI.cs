/// <summary>
/// The reference screen size the GUI positions were laid out for; an offset given for it is
/// scaled by Screen.width / originalWidth and Screen.height / originalHeight.
/// </summary>
public static class resizeGUI {
	public static float originalWidth = 960f;
	public static float originalHeight = 640f;
}
