using UnityEngine;
using Xunit;

/// <summary>
/// SoundManager and Sound: BGM per scene with fades, one-shot SEs, volumes and on/off switches,
/// through the real sound prefabs and the frame loop.
/// </summary>
public class SoundTests : GameTest
{
	/// <summary>
	/// The first sound under SoundManager's "BGM" or "SE" holder whose name starts with aName.
	/// </summary>
	private static AudioSource Source(string aHolder, string aName)
	{
		foreach (Transform lSound in SoundManager.GetInstance().transform.FindChild(aHolder))
		{
			if (lSound.name.StartsWith(aName))
			{
				return lSound.GetComponent<AudioSource>();
			}
		}
		return null;
	}

	[Fact]
	public void TheTitleBGMCrossFadesIntoTheNext()
	{
		TestGame.Boot();
		AudioSource lTitle = Source("BGM", "BGM_001");
		Assert.True(lTitle.isPlaying);
		Assert.Equal(1f, lTitle.volume);
		// The same BGM again does not restart it.
		SoundManager.Play(BGM.TITLE);
		Assert.Same(lTitle, Source("BGM", "BGM_001"));

		SoundManager.CrossFade(BGM.STAGE_001, 1f);
		TestGame.Run(0.5f);
		AudioSource lStage = Source("BGM", "BGM_002");
		Assert.InRange(lTitle.volume, 0.4f, 0.6f);
		Assert.InRange(lStage.volume, 0.4f, 0.6f);

		TestGame.Run(0.6f);
		Assert.True(lTitle == null);
		Assert.Equal(1f, lStage.volume);
		Assert.True(lStage.isPlaying);
	}

	[Fact]
	public void AnSEPlaysOnceAndGoesWhenItsClipEnds()
	{
		TestGame.Boot();
		SoundManager.Play(SE.COIN_GET);
		AudioSource lSE = Source("SE", "SE_004");
		Assert.True(lSE.isPlaying);

		TestGame.Run(lSE.clip.length - 0.1f);
		Assert.True(lSE != null);
		TestGame.Run(0.2f);
		Assert.True(lSE == null);
	}

	[Fact]
	public void VolumesAndSwitchesApplyToWhatIsPlaying()
	{
		TestGame.Boot();
		AudioSource lBGM = Source("BGM", "BGM_001");

		SoundManager.SetVolumeBGM(0.5f);
		Assert.Equal(0.5f, lBGM.volume);
		SoundManager.SetIsBGM(false);
		Assert.Equal(0f, lBGM.volume);
		SoundManager.SetIsBGM(true);
		Assert.Equal(0.5f, lBGM.volume);

		SoundManager.SetVolumeSE(2f);
		Assert.Equal(1f, SoundManager.GetVolumeSE());
		SoundManager.SetIsSE(false);
		SoundManager.Play(SE.LEVELUP);
		Assert.Equal(0f, Source("SE", "SE_008").volume);
		Assert.Equal(0.5f, lBGM.volume);
	}
}
