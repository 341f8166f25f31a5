/*
 * Drives Program.Run's text command loop with scripted input. It checks the answer lines, each
 * starting with ">", and the game state the commands leave behind, including progress that a
 * restarted XML_DB reads back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void Command_loop_runs_the_typed_commands_until_quit()
	{
		Play.Fresh();
		StringWriter sw = new StringWriter();
		Program.Run(new StringReader("frames 10\n\nclick image143\ngv 33\nshow intHorizontalSlider2\nshow nothing9\nfly\ngv 999\nquit\nframes 5\n"), sw);
		// Only answer lines are kept, and a trailing carriage return is trimmed so the comparisons
		// hold with either line ending.
		string[] arrAnswer = sw.ToString().Split('\n').Where(s => s.StartsWith(">")).Select(s => s.TrimEnd('\r')).ToArray();

		// Ten input lines give seven answers: the blank line and quit answer nothing, and frames 5
		// after quit never runs.
		Assert.Equal(7, arrAnswer.Length);
		Assert.Equal("> ran 10 frames, level 1, time 0.33 s", arrAnswer[0]);
		Assert.Equal("> called iGUICode_World.image143_Click", arrAnswer[1]);
		Assert.Equal("> gv 33 = 1", arrAnswer[2]);
		Assert.StartsWith("> intHorizontalSlider2: iGUIIntHorizontalSlider enabled=True", arrAnswer[3]);
		Assert.Equal("> no element nothing9", arrAnswer[4]);
		Assert.StartsWith("> commands: frames N", arrAnswer[5]);
		Assert.StartsWith("> gv failed: ArgumentOutOfRangeException", arrAnswer[6]);

		// without any input it runs 300 frames and stops
		Play.Fresh();
		sw = new StringWriter();
		Program.Run(new StringReader(""), sw);
		// 300 frames giving 10.00 s agrees with 10 frames giving 0.33 s above, one thirtieth of a
		// second per frame.
		Assert.Contains("> ran 300 frames, level 1, time 10.00 s", sw.ToString());
	}

	[Fact]
	public void Garage_race_button_starts_the_set_mode_on_an_owned_track_and_off_or_greyed_buttons_take_no_click()
	{
		Play.Fresh();
		StringWriter sw = new StringWriter();
		Program.Run(new StringReader("frames 2\ngv 0 0\nclick button131\nclick image235\nclick button127\nclick intHorizontalSlider1 2\n"
			+ "click button16\nclick intHorizontalSlider1 1\ngv 50 2\nclick button16\nframes 2\nquit\n"), sw);
		string strOut = sw.ToString();

		Assert.Contains("> button127 is greyed, not clicked", strOut);
		Assert.Contains("> button16 is off, not clicked", strOut);
		Assert.Contains("> gv 50 = 2", strOut);
		Assert.Contains("> called iGUICode_World.button16_ClickUp", strOut);
		Assert.Equal(2, Application.loadedLevel);
		// Index 0 holds the money, as the XML_DB tests show; gv 0 0 zeroed it and no later command
		// changed it.
		Assert.Equal(0, (int)XML_DB.g_lis_GV_I[0].nValue);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(RCKit2)));    // mode 2: the player's car alone

		XML_DB.g_bLoad_Done = false;
		new GameObject("XML_DB").AddComponent<XML_DB>();
		// A new XML_DB reads back the 2 written by gv 50 2, so that value was saved.
		Assert.Equal(2, (int)XML_DB.g_lis_GV_I[50].nValue);
	}
}
