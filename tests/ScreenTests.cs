/*
 * Drives the map, table and widget helpers frame by frame: panning and pinch scaling of a map, a
 * table that sizes its columns to the screen, widget colour and fade, and transform helpers. Input
 * is set straight on the Input class or through the touch helper, and UnityHost.step or
 * World.seconds move on frames or time. The map helper builds a camera and a map under two scale
 * objects, so pan and pinch can be read back in local or world positions.
 */
using UnityEngine;
using Xunit;

public class ScreenTests
{
	/// <summary>
	/// Records the value of any shiftOver message it receives.
	/// </summary>
	class Shift : MonoBehaviour { public float by; void shiftOver(float f) { by = f; } }

	static GameObject child(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent.transform;
		o.transform.localPosition = new Vector3(x, y, 0);
		return o;
	}

	// A 1024x768 view around 0; the map (edges at +-600, +-500) under scale objects s and s2.
	static BBMapPan map(float s, float s2)
	{
		World.reset();
		// An orthographic size of 384 makes the view 768 high, its edges 384 above and below 0.
		new GameObject("Camera").AddComponent<Camera>().orthographicSize = 384;
		GameObject scale2 = new GameObject("Scale2");
		scale2.transform.localScale = Vector3.one * s2;
		GameObject scale = child(scale2, "Scale");
		scale.transform.localScale = Vector3.one * s;
		scale.AddComponent<BBMapScale>();
		BBMapPan pan = child(scale, "Map").AddComponent<BBMapPan>();
		pan.scaleObject = scale;
		pan.scaleObject2 = scale2;
		pan.upperLeft = child(pan.gameObject, "UL", -600, 500);
		pan.lowerRight = child(pan.gameObject, "LR", 600, -500);
		UnityHost.step();
		return pan;
	}

	static void touch(params float[] xy)
	{
		// Each call replaces all touches and runs one frame; with no arguments it lifts every
		// finger.
		Input.touches.Clear();
		for (int i = 0; i < xy.Length; i += 2)
			Input.touches.Add(new Touch { position = new Vector2(xy[i], xy[i + 1]) });
		UnityHost.step();
	}

	[Fact]
	public void mouseDragPansAndLettingGoSnapsTheEdgeOut()
	{
		BBMapPan pan = map(2, 1.5f);
		Input.mousePosition = Vector3.zero;
		Input.mouseButtons[0] = true;
		UnityHost.step();
		Input.mousePosition = new Vector3(1500, 90, 0);
		UnityHost.step();
		// The two scales make 2 * 1.5 = 3, so a screen drag of 1500, 90 moves the map 500, 30 in
		// its own space.
		Assert.Equal(new Vector3(500, 30, 0), pan.transform.localPosition);
		Input.mouseButtons[0] = false;
		World.seconds(0.1f);
		// After letting go the gap on the left closes: the map's left edge at (500 - 600) * 3 =
		// -300 snaps out to the view's edge at -512.
		Assert.Equal(-512, pan.upperLeft.transform.position.x, 3);
	}

	[Fact]
	public void fingerPansByBothScalesRightButtonOrTwoFingersDoNot()
	{
		BBMapPan pan = map(2, 1.5f);
		touch(0, 0);
		touch(-1500, 0);
		// A finger drag of -1500 divides by the same 3, giving -500.
		Assert.Equal(-500, pan.transform.localPosition.x, 3);
		touch();
		World.seconds(0.1f);
		Assert.Equal(512, pan.lowerRight.transform.position.x, 3);
		Vector3 at = pan.transform.localPosition;
		// With the right button held as well, a mouse drag does not pan; nor do two fingers moving
		// together below.
		Input.mouseButtons = new[] { true, true, false };
		UnityHost.step();
		Input.mousePosition = new Vector3(900, 0, 0);
		World.seconds(0.2f);
		Input.mouseButtons = new bool[3];
		touch(0, 0, 300, 0);
		touch(10, 0, 310, 0);
		touch();
		World.seconds(0.2f);
		Assert.Equal(at, pan.transform.localPosition);
	}

	[Fact]
	public void pinchScalesAndBelowMinEasesBackThenSnapsThePan()
	{
		BBMapPan pan = map(1, 1);
		// Starting off-centre leaves the left edge inside the view, so the snap after the scale
		// eases back has something to move.
		pan.transform.localPosition = new Vector3(200, 0, 0);
		touch(0, 0, 100, 0);
		touch(0, 0, 50, 0);
		// Fingers 100 apart closing to 50 halve the scale: 1 * 50 / 100 = 0.5.
		Assert.Equal(0.5f, pan.scaleObject.transform.localScale.x, 3);
		touch();
		// Below its minimum, the scale eases back up to 1 after release, and the pan snaps its
		// edge out after that.
		World.seconds(0.5f);
		Assert.Equal(1, pan.scaleObject.transform.localScale.x, 3);
		World.seconds(0.1f);
		Assert.Equal(-512, pan.upperLeft.transform.position.x, 3);
	}

	[Fact]
	public void aboveMaxEasesToMaxInRangeStays()
	{
		BBMapPan pan = map(4, 1);
		touch(0, 0, 100, 0);
		// Spreading from 100 to 120 scales 4 by 1.2 to 4.8, which is kept after release.
		touch(0, 0, 120, 0);
		touch();
		World.seconds(1);
		Assert.Equal(4.8f, pan.scaleObject.transform.localScale.x, 3);
		touch(0, 0, 100, 0);
		// Doubling the spread asks for 9.6; after release it eases back to 6.
		touch(0, 0, 200, 0);
		touch();
		World.seconds(0.6f);
		Assert.Equal(6, pan.scaleObject.transform.localScale.x, 3);
	}

	static BBUITableAutoSizer table(int width, int height, float cell, int count)
	{
		World.reset();
		Screen.width = width;
		Screen.height = height;
		GameObject root = new GameObject("Root");
		GameObject t = child(root, "Table", 7, -50);
		BBUITableAutoSizer sizer = t.AddComponent<BBUITableAutoSizer>();
		sizer.table = t.AddComponent<UITable>();
		sizer.table.padding = new Vector2(30, 10);
		sizer.bottomSpacer = child(root, "Bottom");
		for (int i = 0; i < count; i++)
		{
			// Each cell is a UIWidget sized through its scale, cell wide and 80 high.
			child(t, "Cell").AddComponent<UIWidget>().transform.localScale = new Vector3(cell, 80, 1);
		}
		UnityHost.step();
		return sizer;
	}

	[Fact]
	public void tableSizesToTheScreenOneFrameAfterStart()
	{
		BBUITableAutoSizer sizer = table(1024, 768, 100, 7);
		sizer.maxColumns = 6;
		Shift shift = null;
		// Only the first child gets a Shift, to record what the sizer sends it.
		foreach (Transform c in sizer.transform)
			shift = shift ?? c.gameObject.AddComponent<Shift>();
		// No columns are set on the first frame after Start.
		Assert.Equal(0, sizer.table.columns);
		UnityHost.step();
		// 5 columns leave 67.4 padding, past 52: 6 columns leave (1024 - 600) / 8 * 0.9.
		Assert.Equal(6, sizer.table.columns);
		Assert.Equal(47.7f, sizer.table.padding.x, 3);
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(sizer.transform.parent);
		// The table ends up centred on its parent.
		Assert.Equal(0, b.center.x, 3);
		// Seven cells in six columns make two rows, and the bottom spacer is placed below them.
		Assert.Equal(-50 - 180 - 100, sizer.bottomSpacer.transform.localPosition.y, 3);
		Assert.Equal(5, shift.by);
		GameObject editor = new GameObject("Editor");
		UITable found = editor.AddComponent<UITable>();
		BBUITableAutoSizer gizmo = editor.AddComponent<BBUITableAutoSizer>();
		// OnDrawGizmos finds the UITable on its own object and switches off repositionOnStart.
		editor.SendMessage("OnDrawGizmos");
		Assert.Same(found, gizmo.table);
		Assert.False(found.repositionOnStart);
	}

	[Fact]
	public void portraitKeepsItsColumnsUnderTheCutoffAndAddedOnesStopAtMax()
	{
		BBUITableAutoSizer sizer = table(768, 1024, 160, 4);
		UnityHost.step();
		Assert.Equal(3, sizer.table.columns);
		// Three 160-wide columns leave (768 - 480) / 5 * 0.9 = 51.84, below 52, yet portrait keeps
		// them.
		Assert.Equal((768 - 480) / 5f * 0.9f, sizer.table.padding.x, 3);
		sizer = table(1024, 768, 100, 4);
		UnityHost.step();
		// In landscape, four 100-wide cells still give 5 columns.
		Assert.Equal(5, sizer.table.columns);
	}

	[Fact]
	public void widgetTakesItsKeysColourAsSectionsApplyConfigs()
	{
		ReadingScene scene = World.open("{'sections': {'1': [{'type': 'turnto', 'value': {'link': 'Go', 'sectionID': 2}}]," +
			"'2': [{'type': 'config', 'configKey': 'ink', 'configValue': '255,0,51,128'}]}}");
		UIWidget keyed = new GameObject("Keyed").AddComponent<UIWidget>();
		keyed.gameObject.AddComponent<BBUIWidgetColor>().colorKey = "ink";
		UIWidget plain = new GameObject("Plain").AddComponent<UIWidget>();
		plain.color = Color.blue;
		plain.gameObject.AddComponent<BBUIWidgetColor>();
		keyed.color = Color.blue;
		UnityHost.step();
		// Before any section sets ink, the keyed widget is white.
		Assert.Equal(Color.white, keyed.color);
		World.tap(scene, 1);
		// Once section 2 sets ink to 255,0,51,128, each part is divided by 255.
		Assert.Equal(new Color(1, 0, 51 / 255f, 128 / 255f), keyed.color);
		// A widget without a key keeps its own colour.
		Assert.Equal(Color.blue, plain.color);
	}

	[Fact]
	public void fadeOutTakesAlphaToZeroAndResetRestoresIt()
	{
		World.reset();
		UIWidget widget = new GameObject("W").AddComponent<UIWidget>();
		BBUIWidgetFade fade = widget.gameObject.AddComponent<BBUIWidgetFade>();
		UnityHost.step();
		fade.fadeOut(0.5f);
		UnityHost.step(9);
		// Nine frames into the 0.5 s fade, alpha is down to 0.4; 0.2 s more takes it to 0.
		Assert.Equal(0.4f, widget.color.a, 3);
		World.seconds(0.2f);
		Assert.Equal(0, widget.color.a);
		fade.reset();
		// reset brings the widget back to opaque white.
		Assert.Equal(Color.white, widget.color);
	}

	[Fact]
	public void transformSetsOneCoordinateAndMovesASubtreeToALayer()
	{
		World.reset();
		GameObject top = new GameObject("Top");
		GameObject mid = child(top, "Mid", 1, 2);
		GameObject low = child(mid, "Low");
		mid.transform.setLocalPositionX(9);
		mid.transform.setLocalPositionZ(7);
		// Each setter changes only its own coordinate.
		Assert.Equal(new Vector3(9, 2, 7), mid.transform.localPosition);
		mid.transform.moveToLayerRecursively(5);
		// The layer goes to the object and its children but not to its parent.
		Assert.Equal(new[] { 0, 5, 5 }, new[] { top.layer, mid.layer, low.layer });
	}
}
