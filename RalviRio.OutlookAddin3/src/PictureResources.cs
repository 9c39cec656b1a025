/*
 * Creates two shared AlphaBitmapRenderer instances from the Images resources once, when the class
 * is first used.
 */
using RalviRio.Resources;

internal static class PictureResources {
	public static AlphaBitmapRenderer FramedPicture;
	public static AlphaBitmapRenderer Office2007Button;

	static PictureResources() {
		FramedPicture = new AlphaBitmapRenderer(RalviRio.Resources.Images.FramedPicture);
		Office2007Button = new AlphaBitmapRenderer(RalviRio.Resources.Images.Office2007Button);
	}
}
