/*
 * Supplies build-export helpers: two methods overwrite a file at a given path with text the caller
 * has already prepared, one merges language codes from a JSON config into a caller-owned list, and
 * one returns a fixed list of identifier strings. The methods share no state and can be called in
 * any order. Only InflateLocalization reads more than its arguments: it converts Unity
 * SystemLanguage values through PELRETIX.Utils.ToISO639Country, so codes already in the list and
 * codes taken from the config compare as plain strings in one format.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using SimpleJSON;

public static class CustomExport
{
    /// <summary>
    /// Replaces the whole file with the given text. File.WriteAllText creates the file if it is
    /// absent and truncates it otherwise, so nothing of the old contents survives, and a missing
    /// directory makes it throw.
    /// </summary>
    public static void InitPbxproj(string pbxprojPath, string str_pbxproj)
    {
        File.WriteAllText(pbxprojPath, str_pbxproj);
    }

    /// <summary>
    /// Same whole-file overwrite as InitPbxproj, applied to the plist path; the caller must supply
    /// complete content.
    /// </summary>
    public static void InitInfoPlist(string plistPath, string str_plist)
    {
        File.WriteAllText(plistPath, str_plist);
    }

    /// <summary>
    /// Appends to CFList each config language code that it lacks, keeping existing entries and
    /// their order, then makes sure the English code is present. Example: CFList holds only
    /// German's code and the config lists French and German; French's code is appended, German's is
    /// skipped, and English's code is added last, giving German, French, English.
    /// </summary>
    public static void InflateLocalization(ref List<string> CFList, JSONNode constJson)
    {
		// The config stores languages as integers, which are read here as SystemLanguage enum
		// values.
		JSONArray jsonList = constJson[ "kSystemLanguages" ].AsArray;
		
		List<int> systemLanguagesList = new List<int>( );
		// Each element is read with AsInt and then cast straight to SystemLanguage, so the
		// integers must match Unity's enum numbering.
		for( int i = 0; i < jsonList.Count; i++ ) systemLanguagesList.Add( jsonList[ i ].AsInt );

		List<string> bundleSystemLanguagesList = new List<string>( );
		// Converting through the same helper as the English check below keeps every comparison on
		// one code format.
		foreach( int kSystemLanguage in systemLanguagesList ) bundleSystemLanguagesList.Add( PELRETIX.Utils.ToISO639Country( (SystemLanguage)kSystemLanguage ) );

		// The Contains check means that running the merge twice, or a config that repeats a
		// language, adds no duplicates.
		foreach( string lang in bundleSystemLanguagesList )
			if( !CFList.Contains( lang ) )
				CFList.Add( lang );

		// Returning early leaves CFList untouched when English is already listed, whether it came
		// from the caller or from the config.
		foreach( string cfBundle in CFList )
			if( cfBundle == PELRETIX.Utils.ToISO639Country( SystemLanguage.English ) )
				return;

		// Reached only when no entry matched, so in that case English always ends up last.
		CFList.Add( PELRETIX.Utils.ToISO639Country( SystemLanguage.English ) );
    }

	/// <summary>
	/// Builds a new list on every call, so a caller may add or remove entries without affecting
	/// later calls.
	/// </summary>
	public static List<string> GenerateBundleIdList( )
	{
		// Entries mix dotted identifiers with bare strings and are returned as written, in this
		// order, with no validation or de-duplication.
		List<string> whitelist = new List<string>
		{
			"it.norbero.bouncingninja",
			"it.norbero.bouncyninja2",
			"it.norbero.flappytimberbird",
			"it.norbero.heroclickers",
			"it.norbero.push",
			"it.norbero.tapgalaxy",
			"it.norbero.intothewhite",
			"it.norbero.allright",
			"it.norbero.impossiblelines",
			"it.norbero.galaxywarsmultiplayer",
			"it.norbero.hitthat",
			"it.norbero.zombuster",
			"it.norbero.magiccarpet",
			"it.norbero.game100levels",
			"it.norbero.doteater",
			"it.norbero.heroclickers",
			"it.norbero.just11",
			"it.norbero.galaxywars",
			"it.norbero.timestap",
			"it.norbero.swingsubmarine",
			"it.norbero.amazeness",
			"it.norbero.shaolinfury",
			"it.norbero.jellybrain",
			"it.norbero.unplugged",
			"it.norbero.neonassault",
			"it.norbero.noonewilldietoday",
			"it.norbero.themarstrip",
			"it.norbero.turbobit",
			"it.prinetia.splashyfish",
			"it.prinetia.cookieclicker",
			"it.redbitgames.2048plus",
			"it.redbitgames.jumpyjack",
			"it.redbitgames.bouncingslime",
			"it.redbitgames.planetzoom3d",
			"it.redbitgames.tinyfrog",
			"it.redbitgames.hardestcube",
			"it.redbitgames.virusclickers",
			"it.redbitgames.miniturbogp",
			"it.redbitgames.candybullet",
			"it.redbitgames.nr01",
			"it.redbitgames.nr02",
			"it.redbitgames.hauntedmanor2",
			"it.redbitgames.hauntedmanor2full",
			"it.redbitgames.hauntedmanor2-full",
			"it.redbitgames.mrspottyplayground",
			"it.redbitgames.jellyjuice",
			"it.redbitgames.pocketrush",
			"it.redbitgames.cookieclickers2",
			"it.redbitgames.qbeat",
			"it.redbitgames.redbitescape",
			"it.redbitgames.freeapp",
			"it.prinetia.caxirola",
			"it.prinetia.brazil2014",
			"it.prinetia.EasterCalendar2014",
			"it.prinetia.AdventCalendar",
			"it.prinetia.advent2014",
			"it.prinetia.valentinesday2014",
			"it.prinetia.worldtravelsummercalendar",
			"it.mg.halloween2014",
			"it.norbero.furyroads",
			"it.norbero.uptap",
			"it.norbero.geometryfalls",
			"it.norbero.geometrycut",
			"it.norbero.rocketball",
			"it.norbero.angryphilip",
			"it.norbero.starfly",
			"it.norbero.circles",
			"fb000000000000001",
			"fb000000000000002",
			"fb000000000000003",
			"fb000000000000004",
			"fb000000000000005",
			"fb000000000000006",
			"fb000000000000007",
			"it.redbitgames.mightygodzilla",
			"it.redbitgames.mythicalpunching",
			"it.redbitgames.lordofthedemon",
			"it.redbitgames.unremarkablerollerball",
			"it.redbitgames.helicopterconga",
			"it.redbitgames.jackthompsonslaser",
			"it.redbitgames.forbiddenfrog",
			"it.redbitgames.colonialduck",
			"it.redbitgames.elderlystunt",
			"it.redbitgames.subatomicmotorcycle",
			"it.redbitgames.rocknrollbanana",
			"it.redbitgames.aliensubmarine",
			"it.redbitgames.ultraviolentkitchen",
			"it.redbitgames.microcollege",
			"it.redbitgames.bizarremagic",
			"it.redbitgames.funkyfootball",
			"it.redbitgames.demonicdungeon",
			"it.redbitgames.queenofthedisco",
			"it.redbitgames.kungfugnome",
			"it.redbitgames.cyberneticcatapult",
			"it.norbero.ghettokart",
			"it.norbero.fatalmafia",
			"it.norbero.doublemonkey",
			"it.norbero.maniacmurder",
			"it.norbero.mastersofthequiz",
			"it.norbero.radioactivewalrus",
			"it.norbero.undercoverballoon",
			"it.norbero.psychedelicskate",
			"it.norbero.armoredblimp",
			"it.norbero.radicalgopher",
			"it.norbero.throbbingjungle",
			"it.norbero.mysterycaveman",
			"it.norbero.nastyworm",
			"it.norbero.retromushroom",
			"it.norbero.spacethunder",
			"it.norbero.bloodymagic",
			"it.norbero.crossdressinghamster",
			"it.norbero.heroicunicorn",
			"it.norbero.nihilistictrampoline",
			"it.norbero.lostbarbarian",
			"it.norbero.simshadow",
			"it.norbero.finaljetpack",
			"it.norbero.mylittlejanitor",
			"it.norbero.tribalgokart",
			"it.norbero.shrunkenkungfu",
			"it.norbero.impossibleninja",
			"it.norbero.unbelievablebmx",
			"it.norbero.customjungle",
			"it.norbero.africansquirrel",
			"it.norbero.inappropriatealien",
			"it.norbero.derangedcar",
			"it.norbero.trendymech",
			"it.norbero.8bitmafia",
			"it.norbero.noonecanstop",
			"it.norbero.insearchofthebongo",
			"it.norbero.blazingshotgun",
			"it.norbero.undergroundhippo",
			"it.norbero.hiddenbeast",
			"it.norbero.thedinosaur",
			"it.norbero.australianballoon",
			"it.norbero.unholyworm",
			"it.norbero.escapefromthecaveman",
			"it.norbero.neokungfu",
			"it.norbero.mastersofbomberman",
			"it.norbero.jacksriver",
			"it.norbero.bizarrolawnmower",
			"it.norbero.woodenchef",
			"it.norbero.psychedelicfrisbee",
			"it.norbero.intelligentbarcode",
			"it.norbero.guitardentist",
			"it.norbero.kamikazecastlevania",
			"it.norbero.mountainclimber",
			"it.norbero.electricpirate",
			"it.norbero.leisuresuitpolka",
			"it.norbero.irishbowling",
			"it.norbero.fullmetallandmine",
			"it.norbero.ironkitchen",
			"it.norbero.magicrodeo",
			"it.norbero.ineptlimbo",
			"it.norbero.revengeofthechocobo",
			"it.norbero.samuraibubble",
			"it.norbero.confusingmech",
			"it.norbero.morbidhockey",
			"it.norbero.fancybungie",
			"it.norbero.nihilisticrodeo",
			"it.norbero.themuppetsbomb",
			"it.norbero.finalbomb",
			"it.norbero.galacticcatapult",
			"it.norbero.queenofthetrampoline",
			"it.norbero.starpuzzle",
			"it.norbero.wrathofthesandwich",
			"it.norbero.thirdworldfootball",
			"it.norbero.spookybattle",
			"it.norbero.lethalmahjong",
			"it.norbero.regalsword",
			"it.norbero.virtuabattle",
			"it.norbero.hideousbeast",
			"it.norbero.prehistoricdeerhunter",
			"it.norbero.revengeoftheice",
			"it.norbero.wildindian",
			"itms-books",
			"kindle",
			"fb"
		};
		
		return whitelist;
	}
}
