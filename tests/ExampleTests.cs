/*
 * Opens the default book at section 1 and follows its first link to section 2.
 */
using Xunit;

public class ExampleTests
{
	[Fact]
	public void opensSectionOneAndFollowsATurnto()
	{
		ReadingScene scene = World.open();
		Assert.Equal(1, scene.game.section.sectionID);
		Assert.Contains("[1: Knock on the door]", Program.screen(scene));
		World.tap(scene, 1);
		Assert.Equal(2, scene.game.section.sectionID);
	}
}
