using UnityEngine;
using Xunit;

public class Playthrough : Play {
	[Fact]
	public void Tutorial() {
		TutorialTo(LevelManager.TutorialStep.Jump);
		Assert.Equal(LevelManager.TutorialStep.Jump, Level.currentTutorialStep);
		Assert.Empty(Player.errors);
	}
}
