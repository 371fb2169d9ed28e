/*
 * Turns a section's parsed content records into what the reader displays and the game acts on. The
 * constructor picks a display number, then reparseContent stores the chunks and unrollContent
 * walks them in order. That walk fills tokenList with word strings, markup Hashtables and
 * BBStoryLink objects, while metaList gathers inventory, command and filter records and exits
 * gathers plain turnto links. playerNameLastLoop is shared between unrollContent, handleName and
 * handleText so punctuation after an inserted name stays attached. Config records are only
 * collected here, and applyConfigs pushes them to BBConfigManager.
 */
using System;
using System.Collections;

public class BBSection
	{
	public int displayID;
	public int sectionID;

	private Hashtable sectionMap;

	public bool hasFight = false;
	public bool hasRoll = false;
	public bool hasImage = false;						// contains image
	public bool hasSkillCheck = false;
	public bool hasStatRoll = false;
	public bool hasTrade = false;
	public bool hasSpecial = false;

	public bool randomizeSections = true;
	/// <summary>
	/// Last link added through handleRoll; each later roll-style link replaces it.
	/// </summary>
	private BBStoryLink rollingLink;
	public ArrayList contentChunks = new ArrayList ();
	public ArrayList tokenList = new ArrayList ();	// parser tokens
	public ArrayList metaList = new ArrayList ();	// checker inventory changes
	public ArrayList exits = new ArrayList ();

	public ArrayList aquireableGameIDs = new ArrayList (); // achievement helper
	public bool hasTweet;
	private bool playerNameLastLoop = false;

	public string tweetContent = string.Empty;

	public bool reportUnknownTags = false;

	// configs
	private Hashtable newConfigs = new Hashtable ();
	/// <summary>
	/// Set by each filter record and read by handleTurnto; a filter's effect lasts until the next
	/// filter record.
	/// </summary>
	private bool filterIsActive = false;
	private	bool hasConfigs = false;



	public BBSection(int anID, ArrayList chunks, Hashtable aMap)
		{
		sectionMap = aMap;
		sectionID = anID;
		randomizeSections = false;

		// if we set it so we want
		if (BBConfigManager.instance.boolForKey("use random display IDs"))
			{
			randomizeSections = true;
			}
		// and we have the map, set display ID
		// be resilient! old books used to have maps that do not cover all sections; if that's the case, just set displayID to whatever is there.
		if ((randomizeSections) && (sectionMap != null))
			{
			// map from sectionID -> displayID
			string lookup = string.Empty + sectionID;
			// The map is keyed by the section number as a string. With sectionID 12 and entry "12"
			// -> "57", displayID becomes 57; a missing entry keeps 12, and a non-numeric entry
			// makes int.Parse throw. A later displayID content record still overrides this.
			string tDisplay = sectionMap [lookup] as string;
			if (tDisplay == null)
				displayID = sectionID;
			else
				displayID = int.Parse (tDisplay);
			}
		else
			displayID = sectionID;
		// unroll the chunks
		reparseContent (chunks);
		}

	public void dumpRollingLink()
		{
		UnityEngine.Debug.Log ("rolling link" + rollingLink);
		}

	// every time we add content chunks, we should re-parse
	public void reparseContent(ArrayList newChunks)
		{
		// A null or empty list keeps the stored chunks, so calling this with null just
		// re-tokenizes the current content.
		if ((newChunks != null) && (newChunks.Count > 0))
			{
			contentChunks.Clear();
			contentChunks.AddRange(newChunks);
			}

		// create a linear token list
		unrollContent(contentChunks);
		}

	public void unrollContent(ArrayList contentArray)
		{
		// multiple chunks generate multiple paragraph breaks and page
			// breaks at the start of pages. this is due to the moving-pagebreak
			// feature, which shouldn't cause doubled breaks
		bool firstTokenInSection = true;
		// Cleared once the first link has tried moving the pagebreak, so later links never move it.
		bool firstTokenAfterPageBreak = true;
		bool insertPagebreakBeforeFirstLink = BBConfigManager.instance.boolForKey("insertPagebreakBeforeFirstLink");
		bool alreadyHasInsertedPageBreak = false;

		// Only the token, meta and exit lists and the config and filter state are reset; the has*
		// flags and tweet fields keep whatever earlier passes set.
		tokenList.Clear ();
		metaList.Clear ();
		exits.Clear();
		hasConfigs = false;
		filterIsActive = false;
		newConfigs.Clear();
		foreach (Hashtable record in contentArray)
			{
			// Filter records are kept in both lists, and the filter result decides whether later
			// turnto links count as exits.
			if (record["type"].Equals ("filter"))
				{
				/// record another "meta" record
				metaList.Add (record);
				tokenList.Add(record);
				// update filter state from filter record
				filterIsActive = BBConfigManager.checkFilter(record);
				continue;
				}
			else if (record["type"].Equals ("comment"))
				{
				continue;
				}
			else if (record["type"].Equals ("mapPosition"))
				{
				// Map position and displayID records set state only; they add no token and don't
				// end the leading run, so a parabreak after them can still become an indent.
				BBConfigManager.instance.addBookConfigEntry("map_position", record["value"] as string);
				}

			else if (record["type"].Equals ("displayID"))
				{
				displayID = BBSystemHelper.intFromHashObject( record["value"] );
				}

			// meta data
			else if (record["type"].Equals ("pagebreak"))
				{
				// Only the first pagebreak is kept, and once one is in, the first turnto no longer
				// tries to move one before its paragraph.
				if (!alreadyHasInsertedPageBreak) // don't do it again
					tokenList.Add (record);
				alreadyHasInsertedPageBreak = true;
				}
			else if (record["type"].Equals ("parabreak"))
				{
				// A parabreak before any content becomes an indent record, one per leading
				// parabreak, so chunk joins don't stack breaks at the top.
				if (!firstTokenInSection)
					tokenList.Add (record);
				else
					{
					Hashtable indentRecord = new Hashtable ();
					indentRecord["type"] = "indent";
					tokenList.Add (indentRecord);
					}
				}

			else
				{
				firstTokenInSection = false;

				if (record["type"].Equals ("text"))
					{
					handleText(record["value"] as string);
					// handleText reads the flag at its first word; this reset also covers text
					// with no words, so the name's attachment window never spans two records.
					playerNameLastLoop = false;
					continue;
					}

				playerNameLastLoop = false;
				// With back buttons turned off in PlayerPrefs (they default on), an entrance
				// record misses every branch and is passed through as plain markup at the end.
				if (record["type"].Equals ("entrance") && UnityEngine.PlayerPrefs.GetInt("BBShowBackButtons",1)==1)
					{
					// <!entrance /> adds a "turnto" in the first section context - this is for interactive illustrations.
					Hashtable deepLink = new Hashtable();
					// For value 5 the link reads "<--- Back To 5" with sectionID 5, and a
					// clearline follows so it sits on its own line.
					deepLink["link"] = "<--- Back To " + record["value"];
					deepLink["sectionID"] = record["value"];
					handleTurnto(deepLink);

					Hashtable clearLineRecord = new Hashtable ();
					clearLineRecord["type"] = "clearline";
					tokenList.Add (clearLineRecord);
					}
				else
				if (record["type"].Equals ("turnto"))
					{
					if (firstTokenAfterPageBreak && insertPagebreakBeforeFirstLink
						&& !alreadyHasInsertedPageBreak)
						{
						int tokenCount = tokenList.Count;
						insertPageBreakAtLastParabreak();
						// The flag is set only if the token count grew, that is, if an earlier
						// parabreak existed to take the pagebreak.
						alreadyHasInsertedPageBreak = tokenList.Count > tokenCount;
						firstTokenAfterPageBreak = false;
						}
					handleTurnto(record["value"] as Hashtable);
					}
				else
				if (record["type"].Equals ("roll"))
					{
					hasRoll = true;
					// Each roll-style record becomes a typed link carrying an action string,
					// "startRoll" here, which handleRoll sets.
					this.handleRoll(
						new BBRollLink(record["value"] as Hashtable),
						"startRoll");
					}
				else
				if (record["type"].Equals ("luck"))
					{
					hasRoll = true;
					this.handleRoll(
						new BBLuckRollLink(record["value"] as Hashtable),
						"startLuckRoll");
					}
				else
				if (record["type"].Equals ("config"))
					{
					// Configs are only gathered here; a repeated key keeps the last value, and
					// nothing reaches BBConfigManager until applyConfigs.
					newConfigs[record["configKey"]] = record["configValue"];
					hasConfigs = true;
					}
				else
				if (record["type"].Equals ("statRoll"))
					{
					hasStatRoll = true;
					this.handleRoll(
						new BBStatRollLink(record["value"] as Hashtable),
						"startStatRoll");
					}
				else
				if (record["type"].Equals ("modRoll"))
					{
					hasStatRoll = true;
					this.handleRoll(
						new BBModRollLink(record["value"] as Hashtable),
						"startModRoll");
					}
				else
				if (record["type"].Equals ("itemLink"))
					{
					hasSpecial = true;
					this.handleRoll(
						new BBItemLink(record["value"] as Hashtable),
						"startItemLink");
					}
				else
				if (record["type"].Equals ("riddle"))
					{
					handleSpecial(record);
					}
				else
				if (record["type"].Equals ("inputLink"))
					{
					hasSpecial = true;
					this.handleRoll(
						new BBInputLink(record["value"] as Hashtable),
						"startInputLink");
					}
				else
				if (record["type"].Equals ("combat"))
					{
					hasFight = true;
					this.handleRoll(
						new BBCombatLink(record["value"] as Hashtable),
						"startCombatRoll");
					}
				else
				if (record["type"].Equals ("ffcombat"))
				{
				hasFight = true;
				this.handleRoll(
						new BBCombatLink(record["value"] as Hashtable),
						"startFFCombatRoll");
				}
				else
				if (record["type"].Equals ("zombat"))
					{
					hasFight = true;
					this.handleRoll(
						new BBCombatLink(record["value"] as Hashtable),
						"startZombieCombatRoll");
					}
				else
				if (record["type"].Equals ("skill"))
					{
					hasSkillCheck = true;
					this.handleRoll(
						new BBSkillLink(record["value"] as Hashtable),
						"startSkillRoll");
					}
				else
				if (record["type"].Equals ("difficultyCheck"))
					{
					this.handleRoll(
						new BBDifficultyLink(record["value"] as Hashtable),
						"startDifficultyCheck");
					}
				else
				if (record["type"].Equals ("tweet"))
					{
					hasTweet = true;
					tweetContent = record["value"] as string;
					}
				else
				if (record["type"].Equals ("trade"))
					{
					hasTrade = true;
					this.handleRoll(
						new BBTradeLink(record["value"] as Hashtable),
						"startTrade");
					}
				else
				if (record["type"].Equals ("image"))
					{
					this.handleImage(record);
					}
				else
				if (record["type"].Equals ("drop"))
					{
					// Inventory and engine-command records go only to metaList, so they add
					// nothing to the displayed tokens.
					metaList.Add (record);
					}
				else
				if (record["type"].Equals ("pickup"))
					{
					metaList.Add (record);
					}
				// also has item IDs
				else
				if (record["type"].Equals ("minus"))
					{
					metaList.Add(record);
					}
				else
				if (record["type"].Equals ("plus"))
					{
					metaList.Add (record);
					}
				else
				if (record["type"].Equals ("stash"))
					{
					metaList.Add (record);
					}
				else
				if (record["type"].Equals ("unstash"))
					{
					metaList.Add (record);
					}
				else
				if (record["type"].Equals ("gameEngineCommand"))
					{
					metaList.Add (record);
					}
				else
				if (record["type"].Equals ("playerName"))
					{
					// The name is read while parsing, so a changed character name shows only after
					// a reparse.
					string tname = BBGameController.instance.character.name ();
					handleName (tname);
					playerNameLastLoop = true;
					}
				else
				if (record["type"].Equals ("version"))
					{
					string tSectionString = "base: " + BBConfigManager.instance.intForKey("GAMLBaseVersion") + " cloud: " + UnityEngine.PlayerPrefs.GetString("BBCloudDownloadVersion", "none");
					this.handleText(tSectionString);
					Hashtable lineRecord = new Hashtable ();
					lineRecord["type"] = "clearline";
					tokenList.Add (lineRecord);

					string rezStr = "rez: " + UnityEngine.Screen.width + "," + UnityEngine.Screen.height + " set: " + BBOrientationController.instance.currentRezSet["x"] + "," + BBOrientationController.instance.currentRezSet["y"];
					this.handleText(rezStr);
					}
				else
					{
					if (this.reportUnknownTags)
						{
						string type = record["type"] as string;
						// When reporting, these known markup types pass silently; any other type
						// is logged with the section number, and both kinds still reach tokenList.
						if ((type == "parabreak") || (type == "pagebreak") || (type == "indent")
							|| (type =="font") || (type == "align") || (type == "section") || (type == "clearline"))
							{
							tokenList.Add(record);		// ok
							continue;
							}
						UnityEngine.Debug.Log("unknown tag: " + type + " section:" + sectionID);
						}

					tokenList.Add (record);			// pass through other markup
				}
				}
			}
		}

	public void applyConfigs()
		{
		// The temporary config is reset even when this section has no configs, so one section's
		// settings don't carry into the next one applied.
		BBConfigManager.instance.resetTempConfig();
		if (hasConfigs)
			BBConfigManager.instance.addTempConfigEntries(newConfigs);
		}

	public void handleName (string rawText)
		{
		string[] tokens = rawText.Split (new char[]{' '});
		var leftSideAlign = true;

		foreach (string token in tokens)
			{
			if (token.Length < 1)
				continue;

			// Only the name's first word may attach, and only to a preceding word ending in a
			// quote or apostrophe: after "\"" the name "Ann Lee" gives "\"Ann" then "Lee". After
			// an attachment leftSideAlign stays set, so the next word is checked against the
			// joined token.
			if (leftSideAlign&&(tokenList.Count > 0)&&(tokenList[tokenList.Count-1].GetType()==typeof(string)))
				{
				// attach "'s"
				string lastToken = tokenList[tokenList.Count-1] as string;
				string lastLetter = lastToken.Substring(lastToken.Length-1,1);
				if (lastLetter == "'")
					{
					if (appendToLastWord(token))
						continue;
					}

				else if (lastLetter == "\"")
					{
					if (appendToLastWord(token))
						continue;
					}
				}
			leftSideAlign = false;
			tokenList.Add (token);
			}
		}

	public void handleText (string rawText)
		{
		string[] tokens = rawText.Split (new char[]{' '});
		foreach (string token in tokens)
			{
			if (token.Length < 1)
				continue;

			// Only the first non-empty word after a name is checked. If it starts with , ' . ? !
			// or a double quote it joins the name, so name "Ann" and text "'s sword" give "Ann's"
			// and "sword".
			if (playerNameLastLoop)
				{
				playerNameLastLoop = false;
				string firstLetter = token.Substring (0, 1);
				if (firstLetter == ",")
					{
					// attach
					if (appendToLastWord (token))
						continue;
					}
				else if (firstLetter == "'")
					{
					// attach
					if (appendToLastWord (token))
						continue;
					}
				else if (firstLetter == ".")
					{
					// attach
					if (appendToLastWord (token))
						continue;
					}
				else if (firstLetter == "?")
					{
					// attach
					if (appendToLastWord (token))
						continue;
					}
				else if (firstLetter == "!")
					{
					// attach
					if (appendToLastWord (token))
						continue;
					}
				else if (firstLetter == "\"")
					{
					// attach
					if (appendToLastWord (token))
						continue;
					}
				}
			tokenList.Add (token);
			}
		}

	public bool appendToLastWord (string suffix)
		{
		// Returns false when the last token is a link or markup record, leaving the caller to add
		// the suffix as its own token; the list must not be empty.
		if (tokenList [tokenList.Count - 1].GetType () != typeof(string))
			return false;

		string name = tokenList [tokenList.Count - 1] as string;
		tokenList.RemoveAt (tokenList.Count - 1);
		name += suffix;
		tokenList.Add (name);
		return true;
		}

	public void handleImage (Hashtable record)
		{
		// add to section context so we get added to book context
		hasImage = true;
		tokenList.Add(record);
		}

	public void handleTurnto (Hashtable record)
	{
	BBStoryLink link = new BBStoryLink(record);
	// With random display IDs on, the link's shown section is set from the same map as this
	// section's.
	if (randomizeSections) link.setDisplaySectionWithMap(sectionMap);
	// An empty delegateAction marks a plain turnto, unlike the action strings handleRoll sets.
	link.delegateAction = string.Empty;
	handleLink (link);
	// Links under an active filter still appear in tokenList but are left out of exits.
	if (!filterIsActive)
		exits.Add (link);
	}

	public void handleSpecial (Hashtable record)
		{
		hasSpecial = true;
		Hashtable recValue = record ["value"] as Hashtable;

		if (recValue.ContainsKey("linkClass"))
			{
			string linkClass = recValue["linkClass"] as string;
			// linkClass must name a type Type.GetType can resolve, with a constructor taking the
			// value Hashtable; an instance that isn't a BBStoryLink becomes null after the as
			// cast.
			Type myType = Type.GetType(linkClass);
			object[] myArgs = new object[]{recValue};
			BBStoryLink newLink = Activator.CreateInstance(myType, myArgs) as BBStoryLink;
			this.handleRoll(newLink, "startSpecialLink");
			}
		else
		if (record ["type"].Equals ("riddle"))
			{
			this.handleRoll(new BBRiddleLink(recValue), "startRiddleLink");
			}
		}

	public void handleRoll (BBStoryLink link, string action)
		{
		link.delegateAction = action;

		handleLink (link);
		rollingLink = link;
		}

	public Hashtable fontRecord (string style)
		{
		Hashtable rec = new Hashtable ();
		rec ["type"] = "font";
		rec ["value"] = style;
		return rec;
		}

	public void handleLink (BBStoryLink link)
		{
		tokenList.Add (link);
		}

	public void insertPageBreakAtLastParabreak ()
		{
		// Scans back for the latest parabreak and inserts the pagebreak at its index, just before
		// it: [w, parabreak, w] becomes [w, pagebreak, parabreak, w]. Leading parabreaks are
		// already indents, so without a later one nothing is inserted.
		for (int n = (tokenList.Count - 1); n >= 0; n--)
			{
			if (tokenList [n].GetType () != typeof(Hashtable))
				continue;

			Hashtable record = tokenList [n] as Hashtable;
			if ((record ["type"] != null) && (record ["type"].Equals ("parabreak")))
				{
				Hashtable pageBreakRecord = new Hashtable ();
				pageBreakRecord ["type"] = "pagebreak";
				tokenList.Insert (n, pageBreakRecord);
				return;
				}
			}
		}

		public Hashtable clearlineTag()
		{
		Hashtable lineRecord = new Hashtable ();
		lineRecord ["type"] = "clearline";
		return lineRecord;
		}

		// config / filter tags
		public Hashtable filterTag(string filter)
		{
		Hashtable filterRecord = new Hashtable ();
		filterRecord ["type"] = "filter";
		filterRecord ["value"] = filter;
		return filterRecord;
		}

}
