/*
 * Checks GameModeSelection.ParseXML against the level file under stubs/server, read through the
 * "levelsxml" PlayerPrefs entry. Each test starts from Fresh.Start, so the level arrays and
 * xmlParsed are back at their initial values. The first test matches every parsed level with its
 * XML element and shows that a later call does not re-read the entry. The second shows that a
 * rifle list one level short throws, leaves xmlParsed false, and lets the next call parse the full
 * file.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class LevelDataTests
{
    /// <summary>
    /// The first child of each level element is skipped and not compared; "true" and "false" map to
    /// 1 and 0, and any other text must be an integer or int.Parse throws.
    /// </summary>
    static int[] Values(XElement level) => level.Elements().Skip(1).Select(e => e.Value == "true" ? 1 : e.Value == "false" ? 0 : int.Parse(e.Value)).ToArray();

    static void Same(XElement expected, PrecisionLevel actual)
    {
        int[] v = Values(expected);
        // Positional match, so the XML's child order must be distance, ammo, required score, timer
        // flag, time; reqScore is cast to int before comparing.
        Assert.Equal(v, new[] { actual.targetDistance, actual.numberOfAmmo, (int)actual.reqScore, actual.useTimer ? 1 : 0, actual.time });
        // No field of the file feeds breathMultiplier, so each parsed level is expected to carry
        // 1.
        Assert.Equal(1f, actual.breathMultiplier);
    }

    [Fact]
    public void ParseXML_fills_every_level_list_from_the_level_file_once()
    {
        Fresh.Start();
        string xml = System.IO.File.ReadAllText(Fresh.LevelFile);
        XDocument doc = XDocument.Parse(xml);
        PlayerPrefs.SetString("levelsxml", xml);

        GameModeSelection.ParseXML();

        Assert.True(GameModeSelection.xmlParsed);
        foreach ((string tag, PrecisionLevel[] levels, int count) in new[] {
            ("pistolLevel", GameModeSelection.pistolLevels, 50), ("rifleLevel", GameModeSelection.rifleLevels, 50), ("sniperLevel", GameModeSelection.sniperLevels, 30) })
        {
            XElement[] expected = doc.Descendants(tag).ToArray();
            Assert.Equal(count, levels.Length);
            // Levels are paired with the file's elements by position, so the arrays keep the
            // file's order.
            for (int i = 0; i < count; i++) Same(expected[i], levels[i]);
        }
        // Text that is not XML, parsed again after a success: no throw and 50 pistol levels still
        // there show the call skips the work once xmlParsed is set.
        PlayerPrefs.SetString("levelsxml", "not xml");
        GameModeSelection.ParseXML();
        Assert.Equal(50, GameModeSelection.pistolLevels.Length);
    }

    [Fact]
    public void A_file_with_too_few_levels_throws_and_is_parsed_again_on_the_next_call()
    {
        Fresh.Start();
        string xml = System.IO.File.ReadAllText(Fresh.LevelFile);
        XDocument shortDoc = XDocument.Parse(xml);
        // Leaves 49 rifle levels where the parse needs 50.
        shortDoc.Descendants("rifleLevel").Skip(49).Remove();
        PlayerPrefs.SetString("levelsxml", shortDoc.ToString());

        Assert.ThrowsAny<Exception>(() => GameModeSelection.ParseXML());
        // Because the flag stays false after the throw, the next call parses again instead of
        // being skipped.
        Assert.False(GameModeSelection.xmlParsed);

        PlayerPrefs.SetString("levelsxml", xml);
        GameModeSelection.ParseXML();
        Assert.True(GameModeSelection.xmlParsed);
        // Reaching the last of the 30 sniper levels shows the arrays were filled again from the
        // full file.
        Assert.Equal(1000, GameModeSelection.sniperLevels[29].targetDistance);
    }
}
