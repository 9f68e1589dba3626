using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using Xunit;

public class SmokeTests : SceneTest
{
	[Fact]
	public void J7_AudioButtonFlipsChannelsAndIcons()
	{
		AudioButton button = Make<AudioButton>();
		button.soundButton = Make("Sound", typeof(Image));
		button.musicButton = Make("Music", typeof(Image));
		button.soundMutedSprite = new Sprite();
		button.soundUnmutedSprite = new Sprite();
		button.musicMutedSprite = new Sprite();
		button.musicUnmutedSprite = new Sprite();
		Load();

		button.SwitchSound();

		Assert.False(SoundManager.Instance.SfxOn);
		Assert.Same(button.soundMutedSprite, button.soundButton.GetComponent<Image>().sprite);
		Assert.Same(button.musicUnmutedSprite, button.musicButton.GetComponent<Image>().sprite);
	}
}
