/*
 * Resets the scene and drives the game's longer flows as coroutines: returning to the main menu,
 * loading and starting a track run, blinking a selected build-track object, ticking crew state,
 * and fetching a shared track by code. Each coroutine is a generator class whose Enumerator keeps
 * its progress in _state, where each Yield or YieldDefault call names the case to resume at, and
 * Finish-style paths store state 1 and return false to end. LoadGameRoutine and
 * GetTrackReportRoutine share the Active* track fields on Game: the report fills them, then the
 * load builds the track and the intro from them. Tuning defaults are registered by key here and
 * read back with Menus.Tune.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityScript.Lang;
using Boo.Lang.Runtime;

public partial class Game : MonoBehaviour
{
	/// <summary>
	/// Registers a default value under each tuning key. Other code reads the value by key, as the
	/// skip charge below does with Menus.Tune("SkipCostScalar").
	/// </summary>
	public virtual void  InitializeTune (){
        Menus.TuneAdd("TuneConquestWeek", 0);
        Menus.TuneAdd("CharacterCostBase", 0);
		Menus.TuneAdd("CharacterCostScalar", 3.0f);
		Menus.TuneAdd("CharacterCostExponent", 2.0f);
		Menus.TuneAdd("SlotCostBase", 0);
		Menus.TuneAdd("SlotCostScalar", 3.0f);
		Menus.TuneAdd("SlotCostExponent", 2.0f);
		Menus.TuneAdd("ActivityScalar", 1.0f);
        Menus.TuneAdd("TuneIAPAmount0", 500);
        Menus.TuneAdd("TuneIAPAmount1", 1500);
        Menus.TuneAdd("TuneIAPAmount2", 8000);
        Menus.TuneAdd("TuneIAPAmount3", 20000);
        Menus.TuneAdd("TuneIAPAmount4", 50000);
		Menus.TuneAdd("GameOverCurrencyScalar", 1.0f);
		Menus.TuneAdd("TrackObjectCostScalar", 1.0f);
		Menus.TuneAdd("SkipCostScalar", 1.0f);
		Menus.TuneAdd("TuneWeeklyPrize1", 500);
		Menus.TuneAdd("TuneWeeklyPrize2", 100);
		Menus.TuneAdd("TuneWeeklyPrize3", 50);
		Menus.TuneAdd("TuneWeeklyPrize4", 10);
		Menus.TuneAdd("StreakCap", 10);
		Menus.TuneAdd("StreakScalar", 0.5f);
	}
	/// <summary>
	/// Sends each input field's change to the validator for that field name. Names not listed here
	/// are ignored.
	/// </summary>
	public virtual void  InputFieldChanged (string Name){
		if (Name == "CrewCreateName"){
			CrewCheckName();
		}
		else if (Name == "CrewCreateTag"){
			CrewCheckTag();
		}
		else if (Name == "CrewJoinSearchInput"){
			CrewCheckSearchCode();
		}
		else if (Name == "PlayCodeInput"){
			CheckPlayCode();
		}
		else if (Name == "SlotsInfoName"){
			CheckTrackReportInput();
		}
	}
	/// <summary>
	/// Only a true choice reloads, passing mode 0, which LoadGameRoutine treats as a return to the
	/// main menu. False leaves the game as it is.
	/// </summary>
	public virtual void  AreYouSureQuit (bool Choice){
		if (Choice){
			StartCoroutine(Menu.LoadGame(0));
		}
	}
	/// <summary>
	/// Waits one frame and does nothing else.
	/// </summary>
	public virtual IEnumerator  TakeScreen (){
		yield return null;
	}
	/// <summary>
	/// Hands the button name to ButtonWasPressedRoutine and returns its enumerator for use as a
	/// coroutine.
	/// </summary>
	public virtual IEnumerator  ButtonWasPressed (string Name){
		return new ButtonWasPressedRoutine(Name, this).GetEnumerator();
	}
	public virtual void  Main (){
	}

	/// <summary>
	/// Pairs an index callback with the index to pass to it, so each callback invoked later gets
	/// its own index.
	/// </summary>
	[System.Serializable]
	internal class CallbackClosure {
		internal CompilerGenerated.IndexCallback callback;
		internal int index;
		public CallbackClosure() {}
	}

	[System.Serializable]
	internal class CallbackInvoker {
		internal Game.CallbackClosure closure;
		public CallbackInvoker(Game.CallbackClosure closure) {
			this.closure = closure;
		}
		/// <summary>
		/// Calls the stored callback with the index captured in the closure.
		/// </summary>
		public void  Invoke (){
			closure.callback.Invoke(closure.index);
		}
	}

	/// <summary>
	/// Makes the selected build-track object blink and enables the delete and rotate controls for
	/// it.
	/// </summary>
	[System.Serializable]
	internal sealed class TimeChangeRoutine : Boo.Lang.GenericGenerator<WaitForSeconds> {
		internal GameObject Obj;
		internal Game self_;
		public TimeChangeRoutine(GameObject Obj, Game self_) {
			this.Obj = Obj;
			this.self_ = self_;
		}
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() {
			return new Game.TimeChangeRoutine.Enumerator(Obj, self_);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator {
			internal GameObject Obj;
			internal Game self_;
			public Enumerator(GameObject Obj, Game self_) {
				this.Obj = Obj;
				this.self_ = self_;
			}
			/// <summary>
			/// Case 0 runs the setup, then falls through to the code after the switch. That code
			/// hides the meshes and waits 0.1 s (state 2). State 2 shows them and waits 0.2 s
			/// (state 3). State 3 falls through again to hide them, so the object blinks until
			/// FlashingMeshes is null or its first entry is null.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					{
						if (Settings.Language == "English"){
							self_.Tutorial(2);
						}
						self_.TrackFlashingPanel.SetActive(true);
						self_.TrackUnselectedPanel.SetActive(false);
						self_.FlashingHolder = Obj;
						// Objects on layers 12 and 13 flash only their own mesh, and the track
						// delete button is disabled for them. Other objects flash the first child
						// that has no collider, plus that child's direct children.
						if (Obj.layer == 12 || Obj.layer == 13){
							self_.TrackDelete.interactable = false;
							self_.FlashingMeshes = new MeshRenderer[1];
							self_.FlashingMeshes[0] = (MeshRenderer) Obj.GetComponent(typeof(MeshRenderer));
						}
						else{
							self_.TrackDelete.interactable = true;
							foreach (Transform child in Obj.transform){
								if (child.GetComponent(typeof(Collider)) == null){
									// Slot 0 holds the child's own renderer. Slots 1..childCount
									// hold its children, so a child with 3 children gives an array
									// of 4.
									self_.FlashingMeshes = new MeshRenderer[child.childCount+1];
									self_.FlashingMeshes[0] = (MeshRenderer) child.gameObject.GetComponent(typeof(MeshRenderer));
									for (int i = 0; i < child.transform.childCount; i++){
										self_.FlashingMeshes[i+1] = (MeshRenderer) child.GetChild(i).gameObject.GetComponent(typeof(MeshRenderer));
									}
									break;
								}
							}
						}
						self_.TrackObjectDelete.interactable = true;
						self_.TrackObjectRotate.interactable = true;
						break;
					}
				case 2:
					{
						// The blinking stops here once FlashingMeshes has been cleared or its
						// first renderer is gone.
						if (self_.FlashingMeshes == null || self_.FlashingMeshes[0] == null){
							return false;
						}
						for (int i = 0; i < self_.FlashingMeshes.Length; i++){
							self_.FlashingMeshes[i].enabled = true;
						}
						return Yield(3, new WaitForSeconds(0.2f));
					}
				case 3:
					break;
				default:
					return false;
				}
				// Turns the meshes off and waits before the "on" half of the blink in state 2.
				if (self_.FlashingMeshes != null && self_.FlashingMeshes[0] != null){
					for (int i = 0; i < self_.FlashingMeshes.Length; i++){
						self_.FlashingMeshes[i].enabled = false;
					}
					return Yield(2, new WaitForSeconds(0.1f));
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Calls CrewTick once per second for as long as the enumerator runs.
	/// </summary>
	[System.Serializable]
	internal sealed class CrewTickRoutine : Boo.Lang.GenericGenerator<WaitForSeconds> {
		internal Game self_;
		public CrewTickRoutine(Game self_) {
			this.self_ = self_;
		}
		public override System.Collections.Generic.IEnumerator<WaitForSeconds> GetEnumerator() {
			return new Game.CrewTickRoutine.Enumerator(self_);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator {
			internal Game self_;
			public Enumerator(Game self_) {
				this.self_ = self_;
			}
			/// <summary>
			/// State 1 is the finished state. Every other state ticks and then waits one second,
			/// resuming in state 2.
			/// </summary>
			public override bool MoveNext() {
				if (_state == 1){
					return false;
				}
				self_.CrewTick();
				return Yield(2, new WaitForSeconds(1));
			}
		}
	}

	/// <summary>
	/// Resets the scene and then either shows the main menu (Mode 0) or builds and plays the active
	/// track (any other Mode).
	/// </summary>
	[System.Serializable]
	internal sealed class LoadGameRoutine : Boo.Lang.GenericGenerator<YieldInstruction> {
		internal int Mode;
		internal Game self_;
		public LoadGameRoutine(int Mode, Game self_) {
			this.Mode = Mode;
			this.self_ = self_;
		}
		public override System.Collections.Generic.IEnumerator<YieldInstruction> GetEnumerator() {
			return new Game.LoadGameRoutine.Enumerator(Mode, self_);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator {
			internal float t;
			internal Game self_;
			internal int Mode;
			public Enumerator(int Mode, Game self_) {
				this.Mode = Mode;
				this.self_ = self_;
			}
			/// <summary>
			/// States: 2 waits for the login menu, 3 waits for a popup, 4 pans the camera, 5 runs
			/// after the intro fade, 6 waits for a fixed update, and 7 to 9 run the tutorial popups
			/// before physics is released.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					{
						self_.TheC = 0;
						self_.StartCoroutine(self_.Tick());
						// Destroys the characters from the previous session before replacing
						// CharParams with a single fresh entry.
						if (self_.CharParams != null){
							for (int i = 0; i < self_.CharParams.Length; i++){
								self_.DestroyCharacter(i);
							}
						}
						self_.CharParams = new CharParam[1];
						for (int i = 0; i < self_.CharParams.Length; i++){
							self_.CharParams[i] = new CharParam();
						}
						self_.IsGameOver = false;
						((Camera) self_.gameObject.GetComponent(typeof(Camera))).orthographicSize = 2;
						self_.TouchedYet = false;
						if (!Menus.MuteMusic){
							// Music changes only when moving between the menu (mode 0) and a track
							// (non-zero). Entering the menu restarts the menu music and fades the
							// songs out. Entering a track quickly fades the menu music and plays a
							// random song. Moves within the same kind leave the audio as it is.
							if (Mode == 0 && Menus.LastMode != 0){
								self_.MusicSource.Stop();
								self_.MusicSource.Play();
								Game.Menu.FadeAudio(self_.MusicSource, 0.7f, 1.0f);
								Game.Menu.FadeAudio(self_.SongsSource, 0, 1.0f);
							}
							else if (Mode != 0 && Menus.LastMode == 0){
								Game.Menu.FadeAudio(self_.MusicSource, 0, 0.1f);
								// The integer Random.Range excludes its upper bound, so any index
								// from 0 to Songs.Length-1 can be chosen.
								self_.SongsSource.clip = self_.Songs[UnityEngine.Random.Range(0, self_.Songs.Length)];
								self_.SongsSource.Play();
							}
						}
						if (self_.BuildTrackCreatedObjects != null){
							for (int i = 0; i < self_.BuildTrackCreatedObjects.Count; i++){
								Object.Destroy(self_.BuildTrackCreatedObjects[i].Obj);
							}
						}
						if (self_.Clouds != null){
							for (int i = 0; i < self_.Clouds.Length; i++){
								if (self_.Clouds[i] != null){
									Object.Destroy(self_.Clouds[i]);
								}
							}
						}
						self_.IntroMenu.SetActive(false);
						self_.GameOverMenu.SetActive(false);
						self_.PauseMenu.SetActive(false);
						self_.IntroMenu.SetActive(false);
						self_.InGameMenu.SetActive(false);
						self_.InGameWorldMenu.SetActive(false);
						self_.InGameBoxMenu.SetActive(false);
						self_.InGamePause.SetActive(true);
						// The torso stays hidden, with its collider off and kinematic, until
						// WaitForSecondTutorial re-enables it. This keeps the character from
						// falling during setup.
						self_.Torso.gameObject.SetActive(false);
						((Collider) self_.Torso.gameObject.GetComponent(typeof(Collider))).enabled = false;
						self_.Torso.isKinematic = true;
						self_.Hammer.gameObject.SetActive(false);
						self_.FinishIndicatorMenu.SetActive(false);
						if (Mode != 0){
							return StartTrack();
						}
						return ShowMainMenu();
					}
				case 2:
					return WaitForLogin();
				case 3:
					return WaitForPopup();
				case 4:
					{
						t += Time.deltaTime / 5;
						return PanCamera();
					}
				case 5:
					{
						self_.StartCoroutine(Game.Menu.Fade(0, 1.0f));
						return StartRun();
					}
				case 6:
					return Yield(7, new WaitForFixedUpdate());
				case 7:
					{
						self_.Tutorial(3);
						return WaitForFirstTutorial();
					}
				case 8:
					return WaitForFirstTutorial();
				case 9:
					return WaitForSecondTutorial();
				default:
					return false;
				}
			}
			/// <summary>
			/// Resets replay, restart, streak and skips, saves, and decides which menu panels and
			/// prompts appear.
			/// </summary>
			private bool ShowMainMenu() {
				self_.TrackReplay = false;
				self_.TrackRestart = false;
				self_.MainMenu.SetActive(true);
				self_.TickerMenu.SetActive(true);
				self_.InGameMenu.SetActive(false);
				self_.InGameWorldMenu.SetActive(false);
				self_.ReturnToMain();
				Vector2 offset = self_.SkyMat.mainTextureOffset;
				offset.x = 0;
				self_.SkyMat.mainTextureOffset = offset;
				Saver.SetInt("Streak", 0);
				self_.Skips = 0;
				Saver.Save();
				// The rate button shows in debug builds, or after returning with LastMode -1 once
				// more than 10 courses are done without rating. The automatic rate prompt fires
				// only once, and only after a won game.
				if ((Menus.LastMode == -1 && !Saver.GetBoolean("RatedIt") && Saver.GetInt("CoursesDone") > 10) || Debug.isDebugBuild){
					if (!Saver.GetBoolean("RatePrompt") && self_.LastGameWon){
						Saver.Set("RatePrompt", true);
						Saver.Save();
						Game.Menu.RateApp();
					}
					self_.MainRate.SetActive(true);
				}
				else {
					self_.MainRate.SetActive(false);
				}
				// LastMode -2, when not following a tutorial playthrough, opens the slots view
				// instead of the main menu.
				if (Menus.LastMode == -2 && !self_.TutorialPlaythrough){
					self_.MainMenu.SetActive(false);
					self_.ShowSlots();
					self_.ShowSlotsInfo();
				}
				self_.TutorialPlaythrough = false;
				// On the first visit the flag is saved before the login opens, so the login
				// appears only once. The routine then waits for it to close.
				if (Saver.GetBoolean("EnteredPlayerName")){
					return ShowMenuAd();
				}
				Saver.Set("EnteredPlayerName", true);
				Saver.Save();
				Game.Menu.Login();
				return WaitForLogin();
			}
			/// <summary>
			/// Polls once per frame (state 2) while the login menu is open, then shows tutorial 7
			/// and waits for its popup.
			/// </summary>
			private bool WaitForLogin() {
				if (Menus.LoginMenu.activeSelf){
					return YieldDefault(2);
				}
				self_.Tutorial(7);
				return WaitForPopup();
			}
			private bool WaitForPopup() {
				if (Menus.PopupMenu.activeSelf){
					return YieldDefault(3);
				}
				return ShowMenuAd();
			}
			/// <summary>
			/// The first menu visit in this session shows the first ad. Later visits show the
			/// return ad only when LastMode is -1.
			/// </summary>
			private bool ShowMenuAd() {
				if (!self_.FirstMen){
					Game.Menu.FirstAd();
					self_.FirstMen = true;
				}
				else if (Menus.LastMode == -1) Game.Menu.MenuReturnAd();
				return Finish();
			}
			/// <summary>
			/// Builds the track from ActiveTrackData, spawns the player's character on the torso,
			/// and either starts at once or plays the intro camera pan.
			/// </summary>
			private bool StartTrack() {
				self_.MainMenu.SetActive(false);
				self_.TickerMenu.SetActive(false);
				self_.PlayMenu.SetActive(false);
				self_.BuildTrackFromSave(self_.ActiveTrackData);
				self_.GenerateClouds();
				Vector2 offset = self_.SkyMat.mainTextureOffset;
				offset.x = UnityEngine.Random.value;
				self_.SkyMat.mainTextureOffset = offset;
				// A random sky offset is chosen first, but tutorial playthroughs reset it to 0.
				if (self_.TutorialPlaythrough){
					offset = self_.SkyMat.mainTextureOffset;
					offset.x = 0;
					self_.SkyMat.mainTextureOffset = offset;
				}
				self_.Intro = true;
				self_.Dropped = false;
				self_.transform.eulerAngles = Vector3.zero;
				self_.Torso.gameObject.SetActive(true);
				self_.Torso.MovePosition(new Vector3(self_.TrackStartPos.x, self_.TrackStartPos.y, self_.Torso.position.z));
				self_.Hammer.gameObject.SetActive(true);
				self_.Hammer.MovePosition(new Vector3(self_.TrackStartPos.x, self_.TrackStartPos.y, self_.Hammer.position.z));
				self_.GenerateCharacter(0, Saver.GetInt("YourCharacter"), Saver.Get("flag_Draw"), 0);
				self_.CharParams[0].Character.transform.SetParent(self_.Torso.transform);
				self_.CharParams[0].Character.transform.position = self_.PlaceholderCharacter.position;
				self_.CharParams[0].Character.transform.rotation = self_.PlaceholderCharacter.rotation;
				self_.CharParams[0].Character.transform.localScale = self_.PlaceholderCharacter.localScale;
				// Scaling both upper-leg joints to zero hides the character's legs.
				self_.CharParams[0].Character.transform.Find("Root_jnt/Hips_jnt/UpperLeg_Left_jnt").transform.localScale = Vector3.zero;
				self_.CharParams[0].Character.transform.Find("Root_jnt/Hips_jnt/UpperLeg_Right_jnt").transform.localScale = Vector3.zero;
				self_.FinishIndicatorMenu.SetActive(true);
				self_.GranScript = (Gran) self_.CharParams[0].Character.gameObject.AddComponent(typeof(Gran));
				self_.GranScript.animator = (Animator) self_.CharParams[0].Character.gameObject.GetComponent(typeof(Animator));
				self_.GranScript.rightHandObj = self_.HandPosition;
				self_.GranScript.lookObj = self_.Hammer.transform;
				// Replays, restarts and GameMode -2 skip the intro panel and camera pan.
				if (self_.TrackReplay || Menus.GameMode == -2 || self_.TrackRestart){
					return StartRun();
				}
				self_.IntroMenu.SetActive(true);
				self_.IntroReportButton.gameObject.SetActive(false);
				self_.IntroTrackName.text = self_.ActiveTrackName;
				self_.IntroTrackCreatorName.text = "<size='11'>" + Loc.L("By").ToUpper() + "</size> " + self_.ActiveTrackCreatorName;
				self_.IntroTrackSharecode.text = "<size='11'>" + Loc.L("Code").ToUpper() + "</size> " + self_.ActiveTrackInviteCode;
				for (int i = 0; i < self_.ActiveTrackRecordNames.Length; i++){
					// A record time of 0 marks an empty slot. It shows "-" with no time.
					if (self_.ActiveTrackRecordTimes[i] == 0){
						self_.IntroTrackRecordNames[i].text = "-";
						self_.IntroTrackRecordTimes[i].text = "";
					}
					else {
						self_.IntroTrackRecordNames[i].text = self_.ActiveTrackRecordNames[i];
						self_.IntroTrackRecordTimes[i].text = self_.SecondsToBreakdown(self_.ActiveTrackRecordTimes[i]);
					}
				}
				// t runs from 0 to 1 across the pan. Case 4 adds deltaTime/5 each frame, so the
				// pan takes about 5 seconds, roughly 300 frames at 60 fps.
				t = 0.0f;
				return PanCamera();
			}
			/// <summary>
			/// Eases the camera from the start position to the end position with SmoothStep.
			/// CloudHolder is moved by the opposite of each frame's camera movement.
			/// </summary>
			private bool PanCamera() {
				if (t < 1){
					Vector3 previousPosition = self_.transform.position;
					self_.transform.position = Vector3.Lerp(new Vector3(self_.TrackStartPos.x, self_.TrackStartPos.y, self_.transform.position.z), new Vector3(self_.TrackEndPos.x, self_.TrackEndPos.y, self_.transform.position.z), Mathf.SmoothStep(0, 1.0f, t));
					Vector3 deltaCampos = self_.transform.position - previousPosition;
					self_.CloudHolder.Translate(-deltaCampos, Space.Self);
					return YieldDefault(4);
				}
				// Once t reaches 1, waits for the Menu.Fade coroutine to finish. State 5 then
				// starts a second fade and begins the run.
				return Yield(5, self_.StartCoroutine(Game.Menu.Fade(0.5f, 1.0f)));
			}
			/// <summary>
			/// Clears the run timer and the static contact and impulse counters, then snaps the
			/// camera back to the start. Without this, values from the previous run would carry
			/// over.
			/// </summary>
			private bool StartRun() {
				self_.MatchTime = 0;
				self_.InGameMenu.SetActive(true);
				if (self_.TutorialPlaythrough) self_.InGamePause.SetActive(false);
				if (Menus.GameMode != -2) self_.InGameBoxMenu.SetActive(true);
				self_.InGameWorldMenu.SetActive(true);
				self_.IntroMenu.SetActive(false);
				NewBehaviourScript.Imp = Vector3.zero;
				Tors.TorsTouching = false;
				NewBehaviourScript.ColsHit = 0;
				Tors.TorsHit = 0;
				self_.Intro = false;
				self_.transform.position = new Vector3(self_.TrackStartPos.x, self_.TrackStartPos.y, self_.transform.position.z);
				// Waits one second and then one fixed update (state 6 to 7) before the tutorial
				// popups.
				return Yield(6, new WaitForSeconds(1));
			}
			/// <summary>
			/// Shows tutorial 4 only after the popup from tutorial 3 has closed. State 8 re-polls
			/// it each frame.
			/// </summary>
			private bool WaitForFirstTutorial() {
				if (Menus.PopupMenu.activeSelf){
					return YieldDefault(8);
				}
				self_.Tutorial(4);
				return WaitForSecondTutorial();
			}
			/// <summary>
			/// After the last popup closes, turns on the torso's collider and physics and marks it
			/// as dropped, which starts play.
			/// </summary>
			private bool WaitForSecondTutorial() {
				if (Menus.PopupMenu.activeSelf){
					return YieldDefault(9);
				}
				((Collider) self_.Torso.gameObject.GetComponent(typeof(Collider))).enabled = true;
				self_.Torso.isKinematic = false;
				self_.OutOfBoundsing = false;
				self_.Dropped = true;
				return Finish();
			}
			/// <summary>
			/// Stores the finished state 1 and ends the coroutine.
			/// </summary>
			private bool Finish() {
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Fetches a shared track by its invite code, loads its data and records into the Active*
	/// fields, and then starts a game.
	/// </summary>
	[System.Serializable]
	internal sealed class GetTrackReportRoutine : Boo.Lang.GenericGenerator<object> {
		internal string Code;
		internal Game self_;
		public GetTrackReportRoutine(string Code, Game self_) {
			this.Code = Code;
			this.self_ = self_;
		}
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			return new Game.GetTrackReportRoutine.Enumerator(Code, self_);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {
			internal WWWForm form;
			internal WWW report;
			internal string[] reportData;
			internal string Code;
			internal Game self_;
			public Enumerator(string Code, Game self_) {
				this.Code = Code;
				this.self_ = self_;
			}
			/// <summary>
			/// Case 0 opens the loading menu and posts the device ID, code and app version. State 2
			/// polls the request each frame.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					{
						Game.Menu.LoadingExit(Loc.L("Finding match"));
						form = new WWWForm();
						form.AddField("DeviceID", Settings.DeviceID);
						form.AddField("TrackInviteCode", Code);
						form.AddField("AppVersion", Application.version);
						report = new WWW("https://tracks.example/System/" + App.SystemName + "/TrackRetrieve.php", form);
						return WaitForReport();
					}
				case 2:
					return WaitForReport();
				default:
					return false;
				}
			}
			private bool WaitForReport() {
				if (!report.isDone){
					// Closing the loading menu cancels the request. The coroutine disposes it and
					// ends without a popup.
					if (!Menus.LoadingMenu.activeSelf){
						report.Dispose();
						return false;
					}
					return YieldDefault(2);
				}
				Menus.LoadingMenu.SetActive(false);
				if (string.IsNullOrEmpty(report.error)){
					MonoBehaviour.print(report.text);
					// The reply is split on ':'. Field 0 is a status, 1 the track ID, 2 the track
					// data, 3 and 4 the URL-escaped name and creator, 5 the invite code, and 6 to
					// 8 three "time,name" records.
					reportData = System.Text.RegularExpressions.Regex.Split(report.text, ":");
					// Status "-1" reports an unknown code, and "-5" asks the player to update the
					// app. Only status "1" loads the track.
					if (reportData[0] == "-1"){
						Game.Menu.Popup(Loc.L("NoCode"));
					}
					else if (reportData[0] == "-5"){
						Game.Menu.Popup("Please update to the latest version of Climby Hammer to play this track");
					}
					else if (reportData.Length >= 8 && reportData[0] == "1"){
						// Resets the per-track flags and counters so nothing from the previous
						// track carries into this one.
						self_.ActiveTrackRecordNames = new string[3];
						self_.ActiveTrackRecordTimes = new float[3];
						self_.ReportedThisTrack = false;
						self_.DifficultyCounter = 0;
						self_.LastGameWon = false;
						self_.TrackReplay = false;
						self_.TrackRestart = false;
						self_.ActiveTrackID = int.Parse(reportData[1]);
						self_.ActiveTrackData = reportData[2];
						self_.ActiveTrackName = Menus.NUnEscapeURL(reportData[3]);
						self_.ActiveTrackCreatorName = Menus.NUnEscapeURL(reportData[4]);
						self_.ActiveTrackInviteCode = reportData[5];
						for (int i = 0; i < 3; i++){
							string[] reportArray = System.Text.RegularExpressions.Regex.Split(reportData[6+i], ",");
							// A record whose time field is "999999999" is stored as time 0 with no
							// name, which the intro shows as an empty slot.
							if (reportArray[0] == "999999999"){
								self_.ActiveTrackRecordTimes[i] = 0;
								self_.ActiveTrackRecordNames[i] = "";
							}
							else{
								// Times arrive as integer hundredths, so "12345" becomes 123.45.
								self_.ActiveTrackRecordTimes[i] = int.Parse(reportArray[0]) * 0.01f;
								self_.ActiveTrackRecordNames[i] = Menus.NUnEscapeURL(reportArray[1]);
							}
						}
						// Code "0" does not count toward the social achievement.
						if (Code != "0") Game.Menu.Achievement("social", 100.0f);
						if (self_.Skipping){
							// When skipping, charges Skips times SkipCostScalar, rounded. For
							// example, 2 skips at 1.5 charge 3. The count then grows only while a
							// streak is active.
							self_.AddCurrency((int) -Mathf.Round(self_.Skips * Menus.Tune("SkipCostScalar")));
							if (Saver.GetInt("Streak") > 0) self_.Skips++;
						}
						self_.StartCoroutine(Game.Menu.LoadGame(-1));
					}
				}
				else Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater"));
				// The request has finished, with or without an error, so the coroutine stores
				// state 1 and ends.
				YieldDefault(1);
				return false;
			}
		}
	}
}
