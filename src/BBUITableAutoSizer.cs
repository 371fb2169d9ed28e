/*
 * Fits a UITable to the screen width a frame after Start: picks columns by orientation, measures
 * the bare table, spreads leftover width as padding, adds a column when gaps get wide, then
 * centres the table and places the bottom spacer beneath.
 */
using UnityEngine;

/// <summary>
/// BBUITableAutoSizer.cs 
/// For automatically size and ordering UITables based on aspect ratio
/// Include in-line with UITable
/// </summary>
public class BBUITableAutoSizer : MonoBehaviour 
{
	public UITable table;

	public GameObject topSpacer;
	public GameObject bottomSpacer;

	Vector3 startPosition;

	public int portraitColumns = 3;
	public int landscapeColumns = 5;
	public int newColumnPaddingCutoff = 52;
	public float paddingFactor = .9f;
	public bool accountForAspectScale = true;
	public int maxColumns = 4;

	/// <summary>
	/// Finds the table if unset and turns off its reposition on start, leaving layout to
	/// autoSizeTable.
	/// </summary>
	void OnDrawGizmos()
	{
		if(table == null)
		{
			table = GetComponent<UITable>();
		}

		if(table == null)
		{
			return;
		}

		table.repositionOnStart = false;
	}

	// Use this for initialization
	void Start () 
	{
		startPosition = transform.localPosition;
	
		BBAnimationHelper.playOnNextFrame( this, () => 
		{
			autoSizeTable();	
		});
	}

	void autoSizeTable()
	{
		if(BBOrientationController.instance.isLandscape)
		{
			table.columns = landscapeColumns;
		}
		else
		{
			table.columns = portraitColumns;
		}

		transform.localPosition = startPosition;

		// Horizontal padding is zeroed first so the measured width is the bare content.
		Vector2 padding = table.padding;
		padding.x = 0;
		table.padding = padding;

		table.Reposition();

		Bounds tableBounds = NGUIMath.CalculateRelativeWidgetBounds(transform); 
		float tableWidth = tableBounds.size.x; 

		if(accountForAspectScale)
		{
			tableWidth *= BBOrientationController.instance.aspectScale;
		}

		float extraWidth = BBOrientationController.screenWidth - tableWidth;
		// Leftover width is split over columns plus two outer gaps: screen 1024, table 624, 3
		// columns give 400 / 5 = 80, times 0.9 = 72, past the cutoff 52.
		float paddingToAdd = extraWidth / (table.columns + 2); 

		padding.x += paddingToAdd * paddingFactor;

		// Gaps wider than the cutoff mean there is room for another column, so one is added
		// (taken back when it passes maxColumns) and the padding is measured again.
		if(padding.x > newColumnPaddingCutoff)
		{
			table.columns += 1;

			if(table.columns > maxColumns)
			{
				table.columns -= 1;
			}

			table.Reposition();

			tableBounds = NGUIMath.CalculateRelativeWidgetBounds(transform); 
			tableWidth = tableBounds.size.x; 

			if(accountForAspectScale)
			{
				tableWidth *= BBOrientationController.instance.aspectScale;
			}

			extraWidth = BBOrientationController.screenWidth - tableWidth;
			paddingToAdd = extraWidth / (table.columns + 2); 

			Debug.Log("extraWidth:  " + extraWidth); 
			Debug.Log("paddingAdding:  " + paddingToAdd); 

			// table.padding still has x at zero, so this second result replaces the first rather
			// than adding to it.
			padding = table.padding;
			padding.x += paddingToAdd * paddingFactor; 		
		}

		table.padding = padding;
		table.Reposition();

		tableBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
		tableWidth = tableBounds.size.x;

		Vector3 startPos = transform.localPosition;

		// Shifts left by half the unscaled width plus one gap; width 800 and padding 72 give x =
		// -472.
		startPos.x = -(tableWidth / 2f) - padding.x;

		transform.localPosition = startPos;
		table.Reposition();

		startPos = transform.localPosition;

		startPos.y -= tableBounds.size.y + 100f;
		startPos.x = 0;

		bottomSpacer.transform.localPosition = startPos;

		// shiftOver reaches this object and its children; objects without it are skipped.
		gameObject.BroadcastMessage ("shiftOver", 5f * BBOrientationController.instance.aspectScale, SendMessageOptions.DontRequireReceiver);		
	}
}
