/// <summary>
/// フレームアニメーション
/// </summary>
public class EL_FrameAnimation
{
	/// <summary>１コマの時間（秒）</summary>
	private static float sTimeStep = 1.0f / 60.0f;

	/// <summary>１コマの時間を設定する</summary>
	public static void SetTimeStep( float iTimeStep )
	{
		// The step is static, so every frame animation uses the new value from now on.
		sTimeStep = iTimeStep;
	}
}
