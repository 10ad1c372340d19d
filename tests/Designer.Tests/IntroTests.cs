using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests
{
	[Fact]
	public void LoadingIntroRunsIntroMenuAndWiresItsButtons()
	{
		using (var game = new Game("Intro", server: false))
		{
			var intro = GameObject.Find("IntroMenu").GetComponent<IntroMenu>();
			Assert.NotNull(intro);
			Assert.Equal("Intro", Engine.CurrentScene, true);
			Assert.True(game.Logged("Language = kor"));
			var shop = Utility.FindGameObject(intro.gameObject, "BtnShop").GetComponent<UIButtonMessage>();
			Assert.Same(intro.gameObject, shop.target);
			Assert.NotNull(typeof(IntroMenu).GetMethod(shop.functionName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public));
		}
	}
}
