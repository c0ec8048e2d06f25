// Stand-in for EZ GUI's EZAnimation and FadeText (Above and Beyond Software, Asset Store). Nothing
// is drawn, so a fade gives the text its end colour at once and reports itself done.
using System;
using UnityEngine;

public class EZAnimation
{
	public enum ANIM_MODE { FromTo }

	public enum EASING_TYPE { SinusoidalIn }

	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		// Sinusoidal ease-in: slow at the start, full speed at the end.
		return (t, start, delta, duration) => start + delta - delta * (float)Math.Cos(t / duration * Math.PI / 2);
	}
}

public class FadeText : EZAnimation
{
	public static FadeText Do(SpriteText text, ANIM_MODE mode, Color begin, Color dest, Interpolator interp,
		float duration, float delay, CompletionDelegate startDel, CompletionDelegate doneDel)
	{
		FadeText fade = new FadeText();
		if (startDel != null) startDel(fade);
		text.SetColor(dest);
		if (doneDel != null) doneDel(fade);
		return fade;
	}
}
