/*
 * Each test plays the house through House.Do exactly as typed commands would, then checks the
 * printed status lines and the state of the objects. Engine, Input, Application and the console
 * are static, so parallel runs are turned off, and each test builds its own House, which clears
 * the engine first. The constructor sends console output into printed and plays one frame. Play
 * empties that buffer and returns only what its own commands printed, so DoesNotContain checks see
 * just that stretch.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the house through the host, with the commands that a user types.
public class Jobs
{
	readonly StringWriter printed = new StringWriter();
	House house;
	ManController man => house.man;

	public Jobs()
	{
		Console.SetOut(printed);
		house = new House(false);
		// This first frame emits the start-up printout of all six status lines before any Play
		// clears it.
		Play("wait 0.02");
	}

	string Play(params string[] lines)
	{
		printed.GetStringBuilder().Clear();
		foreach (string line in lines) { house.Do(line); }
		return printed.ToString();
	}

	[Fact]
	public void StartFindsTheHouseHidesTheMowerBoxesAndClosesTheLaterTriggers()
	{
		// GameObject.Find skips inactive objects, so null here means MowerBoxes was deactivated at
		// start.
		Assert.Equal("Points: 0", GameObject.Find("ScoreKeeper").guiText.text);
		Assert.Null(GameObject.Find("MowerBoxes"));
		Assert.False(GameObject.Find("LeaveTrigger").collider.enabled);
		Assert.False(man.gunCol.collider.enabled);
	}

	[Fact]
	public void WalkWaitsHalfASecondSwingsTheLimbsAndComesBackAfterAFall()
	{
		// With the constructor's frame this makes 24 frames, or 0.48 s, and he must not have moved
		// yet.
		Assert.Contains("position: (0.0, 1.2, 0.0)", Play("axis Vertical 1", "wait 0.46"));
		Play("wait 1");
		// After about one more second of walking he should be near z 6, so the pace is roughly 6
		// units a second.
		Assert.InRange(man.transform.position.z, 5.5f, 6.5f);
		Assert.True(man.armsAndLegs[3].animation.isPlaying);
		// The limb is bent by hand so that the next checks show it returned to identity when he
		// stopped.
		man.armsAndLegs[3].localEulerAngles = new Vector3(30, 0, 0);
		Play("axis Vertical 0", "wait 1");
		Assert.False(man.armsAndLegs[3].animation.isPlaying);
		Assert.True(man.armsAndLegs[3].localRotation == Quaternion.identity);
		// 3.9 s more carries him past z 25, the end of the Concrete box, so nothing is under him
		// and his y falls below zero.
		Assert.Contains("position: (0.0, -", Play("axis Vertical 1", "wait 3.9"));
		Assert.Contains("position: (0.0, 1.2, 0.", Play("axis Vertical 0", "wait 1"));
	}

	[Fact]
	public void ThirdPersonTurnsTheBodyAndFirstPersonStrafesWithDiagonalsScaled()
	{
		Play("wait 0.5", "axis Horizontal 1", "wait 0.9", "axis Horizontal 0", "key V");
		// 45 frames of turning right leave him facing y 90 degrees; V then switches to first
		// person.
		Assert.Equal(90, man.transform.eulerAngles.y, 0);
		Vector3 from = man.transform.position;
		Play("axis Horizontal 1", "axis Vertical 1", "wait 1");
		Vector3 walked = man.transform.position - from;
		Assert.InRange(walked.magnitude, 5.5f, 6.5f);
		// Facing +x, forward is +x and right is -z, so x equals -z. A total near 6 shows the
		// diagonal is no faster than one axis alone.
		Assert.Equal(walked.x, -walked.z, 1);
	}

	[Fact]
	public void FootstepsFollowTheFloorAndBirdsSingOnlyOutside()
	{
		AudioSource birds = Engine.objects.Find(g => g.name == "Birds").audio;
		Assert.True(birds.mute);
		// 1.5 s at about 6 units a second puts him near z 9, on Grass (z 5 to 15). Another 1.8 s
		// puts him near z 20, on Concrete.
		Assert.Contains("footsteps: grass", Play("axis Vertical 1", "wait 1.5"));
		Assert.False(birds.mute);
		Assert.Contains("footsteps: concrete", Play("wait 1.8"));
		Assert.Contains("footsteps: concrete (muted)", Play("axis Vertical 0", "wait 0.1"));
	}

	[Fact]
	public void TheCameraStopsInFrontOfTheWallAndVSwitchesToFirstPerson()
	{
		Play("wait 1");
		// The wanted spot is 5 behind him and 2 up, at z -5, beyond the wall's near face at z
		// -3.8. The ray hits that face, and backing off 0.2 along it gives a goal near z -3.6,
		// which the camera nears within the second.
		Assert.InRange(house.cam.transform.position.z, -3.8f, -1);
		Assert.Contains("view: first person", Play("key V", "wait 0.02"));
		Assert.Equal(-0.65f, man.bag.transform.localPosition.y, 3);
		Assert.Equal(man.transform.position.z, house.cam.transform.position.z, 3);
		Assert.Contains("view: third person", Play("key V"));
	}

	[Fact]
	public void EscapeTogglesTheQuitPromptAndYQuitsOrGoesToTheTitleInTheEditor()
	{
		Assert.Contains("quit prompt: shown", Play("key Escape"));
		Assert.Contains("quit prompt: hidden", Play("key N"));
		Assert.DoesNotContain("quit\n", Play("key Y"));
		string quit = Play("key Escape", "key Y");
		Assert.Contains("] quit\n", quit);
		Assert.Contains("level Title", quit);
		// In an editor House, Application.Quit records nothing, yet the Title level is still asked
		// for.
		house = new House(true);
		quit = Play("key Escape", "key Y");
		Assert.DoesNotContain("] quit\n", quit);
		Assert.Contains("level Title", quit);
	}

	[Fact]
	public void PromptsShowInsideATriggerAndNothingStartsOutsideOrWhileBusy()
	{
		Assert.Contains("prompt: Mow the lawn (+100)", Play("enter MowLawn", "wait 0.02"));
		Play("exit", "wait 0.02");
		Assert.Equal("", GameObject.Find("InteractText").guiText.text);
		Assert.DoesNotContain("score", Play("key Space", "wait 1"));
		// While he is busy at the car, entering Sit must not offer its prompt.
		Assert.DoesNotContain("Sit", Play("enter CarWork", "click", "enter Sit", "wait 0.02", "key Space", "wait 0.02"));
	}

	[Fact]
	public void MowingCarriesTheMowerSlowlyAndPaysAfterTenSeconds()
	{
		CharacterController body = man.GetComponent<CharacterController>();
		// There is no pay within 10.6 s of starting; the score line comes in the next 0.2 s, and
		// the controller radius goes back to 0.5.
		Assert.DoesNotContain("score", Play("enter MowLawn", "key Space", "wait 10.6"));
		Assert.NotNull(GameObject.Find("MowerBoxes"));
		Assert.Equal(man.transform, man.lawnMower.transform.parent);
		Assert.Equal(2, body.radius);
		Assert.Equal(2, man.speed);
		Assert.Contains("score: Points: 100", Play("wait 0.2"));
		Assert.Equal(0.5f, body.radius);
		Assert.Null(man.lawnMower.transform.parent);
	}

	[Fact]
	public void TrashIsCarriedToTheDropOffForSeventyFivePoints()
	{
		Play("enter Garbage", "key Space");
		Assert.True(man.bag.enabled);
		Assert.Null(GameObject.Find("Garbage"));
		Assert.NotNull(GameObject.Find("GarbageDrop"));
		Assert.Equal(4, man.speed);
		// While he carries the bag, Sit offers no prompt and Space pays nothing.
		string carrying = Play("enter Sit", "wait 0.02", "key Space", "wait 0.1");
		Assert.DoesNotContain("Watch TV", carrying);
		Assert.DoesNotContain("score", carrying);
		Assert.Contains("score: Points: 75", Play("enter ReturnGarbage", "wait 0.1"));
		Assert.NotNull(GameObject.Find("Garbage"));
	}

	[Theory]
	[InlineData("CarWork", "Wrench", "Points: 50")]
	[InlineData("Laptop", "Typing", "Points: 25")]
	[InlineData("Dishes", "Bubbles", "Points: 25")]
	public void SeatedChoresShowTheirWorkInAWideShotAndPayAfterFiveSeconds(string chore, string work, string pay)
	{
		Assert.DoesNotContain("score", Play("enter " + chore, "key Space", "wait 4.9"));
		GameObject g = GameObject.Find(work);
		Assert.True(g != null && g.GetComponent<Renderer>()?.enabled != false && g.audio?.mute != true);
		// The wide shot puts the camera at local (0, 4, -10) from him, about 10.8 away, hence the
		// range 9 to 12.
		Assert.InRange((house.cam.transform.position - man.transform.position).magnitude, 9, 12);
		Assert.Contains("score: " + pay, Play("wait 0.2"));
		Assert.False(house.cam.cinematic);
	}

	[Fact]
	public void ToiletSeatsGoDownForNothingAndUpForTenPoints()
	{
		Assert.Contains("prompt: Put the seat up (-10)", Play("enter ToiletUp", "key Space", "wait 0.6"));
		string up = Play("key Space", "wait 0.6");
		Assert.Contains("score: Points: -10", up);
		Assert.Contains("prompt: Put the seat down (+0)", up);
		// ToiletUp2 keeps its name for 0.4 s after Space and is renamed ToiletDown2 by 0.6 s.
		Play("enter ToiletUp2", "key Space", "wait 0.4");
		Assert.NotNull(GameObject.Find("ToiletUp2"));
		Play("wait 0.2");
		Assert.NotNull(GameObject.Find("ToiletDown2"));
	}

	[Fact]
	public void CookedFoodIsServedForMinusFiftyAndAReplyShownFiveSeconds()
	{
		Assert.DoesNotContain("she says", Play("enter ReturnPlate", "wait 0.1"));
		Assert.Contains("score: Points: 25", Play("enter CookFood", "key Space", "wait 5.1"));
		Assert.True(man.plate.enabled);
		string served = Play("enter ReturnPlate", "wait 4.9");
		// Serving takes 50 from the 25 earned by cooking, leaving -25. About five seconds later
		// her text becomes a single space.
		Assert.Contains("score: Points: -25", served);
		Assert.Contains("she says: ", served);
		Assert.Contains("she says:  \n", Play("wait 0.2"));
	}

	[Fact]
	public void WatchingTvCostsOneMorePointEachTime()
	{
		// The first sit costs 1 and raises the next price to 2, so the second sit leaves -3.
		string sat = Play("enter Sit", "key Space", "wait 0.1");
		Assert.Contains("score: Points: -1", sat);
		Assert.Contains("prompt: Watch TV with your wife (-2)", sat);
		Assert.Contains("she says: ", sat);
		sat = Play("key Space", "wait 0.1");
		Assert.Contains("score: Points: -3", sat);
		Assert.Contains("prompt: Watch TV with your wife (-3)", sat);
	}

	[Fact]
	public void BlockingTheTvCostsAPointUnlessSheIsStillTalking()
	{
		string blocked = Play("enter Block", "wait 0.1");
		Assert.Contains("score: Points: -1", blocked);
		Assert.Contains("she says: ", blocked);
		// Standing in front again about 4.9 s after her line costs nothing; by about 5.3 s it
		// costs 1 more.
		Assert.DoesNotContain("score", Play("exit", "enter Block", "wait 4.8"));
		Assert.Contains("score: Points: -2", Play("exit", "wait 0.3", "enter Block", "wait 0.1"));
	}

	[Fact]
	public void VacuumingCarriesTheVacuumAndLeavesItWhereItWasDropped()
	{
		Play("enter Vacuum", "key Space", "axis Vertical 1", "wait 1");
		Assert.Equal(2, man.speed);
		Assert.Equal(man.transform, man.vacuum.transform.parent);
		Assert.Contains("score: Points: 100", Play("axis Vertical 0", "wait 9.8"));
		Assert.Null(man.vacuum.transform.parent);
		Assert.True(man.vacuum.transform.position == man.transform.TransformPoint(new Vector3(0.26f, -1, 1.378f)));
	}

	[Fact]
	public void WineCostsFivePointsBlursForTenSecondsAndIsGoneAfterOneDrink()
	{
		MotionBlur blur = house.cam.GetComponent<MotionBlur>();
		string drunk = Play("enter Drink", "key Space", "wait 0.6");
		Assert.Contains("score: Points: -5", drunk);
		Assert.Contains("she says: ", drunk);
		Assert.True(blur.enabled);
		Play("wait 10");
		Assert.False(blur.enabled);
		string again = Play("exit", "enter Drink", "wait 0.02", "key Space", "wait 1");
		Assert.DoesNotContain("Drink wine", again);
		Assert.DoesNotContain("score", again);
	}

	[Fact]
	public void AskingAboutTheBillGetsAReplyAfterHalfASecond()
	{
		Assert.DoesNotContain("she says", Play("enter Bill", "key Space", "wait 0.4"));
		Assert.Contains("she says: ", Play("wait 0.2"));
	}

	[Fact]
	public void ReceiveWantsAThousandPoints()
	{
		// This uses an editor House because F1 adds points only in the editor; ten presses at 100
		// each reach the 1000 required.
		house = new House(true);
		string poor = Play("enter Receive", "key Space", "wait 0.1");
		Assert.DoesNotContain("favor", poor);
		Assert.DoesNotContain("level", poor);
		for (int i = 0; i < 10; i++) { Play("key F1"); }
		Assert.Contains("prompt: Ask wife for a favor", Play("wait 0.02"));
		Assert.Contains("level Receive", Play("key Space"));
		Assert.True(house.over);
	}

	[Theory]
	[InlineData("Trophy")]
	[InlineData("Berate")]
	[InlineData("Jealous")]
	[InlineData("Cheat")]
	[InlineData("Beat")]
	public void PastScenesPlayOverTheDarkHouseAndOpenTheWayOut(string scene)
	{
		// Each past scene is loaded additively, so the run goes on. While it plays, the house
		// camera and lights are off and the birds' volume is 0.
		Assert.Contains("level " + scene + " (additive)", Play("enter " + scene, "key Space", "wait 0.1"));
		Assert.False(house.cam.camera.enabled);
		Assert.Null(GameObject.Find("Lights"));
		Assert.Equal(0, Engine.objects.Find(g => g.name == "Birds").audio.volume);
		Play("wait 5");
		// Five seconds later they are back and the car exit is open. The gun trigger opens only
		// after Cheat.
		Assert.True(house.cam.camera.enabled);
		Assert.NotNull(GameObject.Find("Lights"));
		Assert.True(GameObject.Find("LeaveTrigger").collider.enabled);
		Assert.Equal(scene == "Cheat", man.gunCol.collider.enabled);
		Assert.Contains("score: Points: -1", Play("enter Sit", "key Space", "wait 0.02"));
	}

	[Fact]
	public void LeavingByCarOpensOnlyAfterAPastScene()
	{
		Assert.DoesNotContain("leave", Play("enter LeaveTrigger", "wait 0.02", "key Space", "wait 0.1"));
		Play("enter Trophy", "key Space", "wait 5.1");
		string left = Play("enter LeaveTrigger", "wait 0.02", "key Space");
		Assert.Contains("prompt: Get in the car and leave your wife for good", left);
		Assert.Contains("level DriveLeave", left);
		Assert.True(house.over);
	}

	[Fact]
	public void TheGunStandoffEndsInJail()
	{
		// Before the Cheat scene, the Gun and Kill triggers do nothing and KillBlocks stays
		// hidden.
		Assert.DoesNotContain("gun", Play("enter Gun", "wait 0.02", "key Space", "wait 0.1"));
		Assert.DoesNotContain("Shoot", Play("enter Kill", "wait 0.02", "click", "wait 0.1"));
		Assert.Null(GameObject.Find("KillBlocks"));
		Play("enter Cheat", "key Space", "wait 5.1");
		// While he holds the gun, V must not leave first person, and nearly twenty seconds pass
		// with no score change.
		string taken = Play("enter Gun", "wait 0.02", "key Space", "key V", "enter Block", "wait 19.8");
		Assert.Contains("prompt: Grab your gun", taken);
		Assert.False(man.revolver.enabled);
		Assert.DoesNotContain("third person", taken);
		Assert.True(house.cam.firstPersonView);
		Assert.True(house.cam.GetComponent<Vignetting>().enabled && house.cam.GetComponent<NoiseEffect>().enabled);
		Assert.Contains("she says: What do you think you're doing with that?", taken);
		Assert.DoesNotContain("score", taken);
		Assert.DoesNotContain("Put that away!", taken);
		string begged = Play("wait 20.2");
		Assert.Equal(5, begged.Split("she says: ").Length - 1);
		Assert.Contains("she says: Put that away!", begged);
		Assert.Contains("she says: Fuck you! I never loved you anyways!", begged);
		string shot = Play("enter Kill", "wait 0.1", "click");
		Assert.Contains("prompt: Shoot her", shot);
		// Shooting sets the score to -9999 and flashes the muzzle. pieces[0] shows and pieces[1]
		// hides at once, and the Jail level follows within 1.5 s.
		Assert.Contains("score: Points: -9999", shot);
		Assert.Contains("muzzle flash", shot);
		Assert.True(man.pieces[0].activeSelf && !man.pieces[1].activeSelf);
		Assert.DoesNotContain("Jail", shot);
		Assert.Contains("level Jail", Play("wait 1.5"));
	}

	[Fact]
	public void SheTurnsHerHeadAboutYTowardTheCameraWhileSheTalks()
	{
		Play("enter Sit", "key Space", "wait 1");
		Transform head = man.wifeHead.transform;
		Vector3 toCamera = house.cam.transform.position - head.position;
		Vector3 facing = head.rotation * new Vector3(0, 0, 1);
		// A zero y in her facing shows the head turns about y only, and its yaw matches the
		// direction to the camera to one decimal.
		Assert.Equal(0, facing.y, 3);
		Assert.Equal(Math.Atan2(toCamera.x, toCamera.z), Math.Atan2(facing.x, facing.z), 1);
	}

	[Fact]
	public void EditorKeysAddAndTakePointsOnlyInTheEditor()
	{
		Assert.DoesNotContain("score", Play("key F1"));
		house = new House(true);
		Assert.Contains("score: Points: 100", Play("key F1"));
		Assert.Contains("score: Points: 0", Play("key F2"));
	}
}
