/*
 * Selects the AmplifyColor tonemapping curve, or disables tonemapping entirely.
 */
namespace AmplifyColor
{
	public enum Tonemapping
	{
		Disabled,
		Photographic,
		FilmicHable,
		FilmicACES
	}
}
