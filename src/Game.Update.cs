/*
 * Runs every frame on an object that also carries the camera. It scrolls the sky, and when the
 * finish-indicator menu is open it pins arrows to the screen edge pointing at an off-screen track
 * end or start. It then splits into a build phase and a game phase. In the build phase, touches
 * either edit the selected piece (drag, two-finger rotate and scale, edge-scroll) or pan and zoom
 * the camera with inertia and select pieces by tapping. In the game phase they drive an on-screen
 * joystick before being passed to nDraw. Flags such as SlidThisFrame, ManipulatingObject,
 * PannedOrZoomed and the two-finger baselines carry over between frames and reset only when
 * fingers lift.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public partial class Game : MonoBehaviour {

	/// <summary>
	/// Unity calls this once per frame; it is virtual, so a subclass may replace or extend it.
	/// </summary>
	public virtual void Update () {
		//Sky
		Menu.CheckButtons();

		// Accumulates seconds every frame, whatever the phase.
		DifficultyCounter += Time.deltaTime;

		// Drifts the sky texture 0.01 units per second horizontally; at 60 fps each frame adds
		// about 0.00017.
		SkyMat.mainTextureOffset = new Vector2(SkyMat.mainTextureOffset.x + Time.deltaTime * 0.01f, SkyMat.mainTextureOffset.y);
		// Spins the dome one degree per second about the world Y axis.
		SkyDome.Rotate (new Vector3 (0, Time.deltaTime, 0), Space.World);

		//Out of bounds indicator
		if (FinishIndicatorMenu.activeSelf) {
			// Only x and y of TrackEndPos are projected; z is forced to 0.
			Vector3 FinishScreenPos = GetComponent<Camera>().WorldToScreenPoint(new Vector3(TrackEndPos.x, TrackEndPos.y, 0));
			// Hides the arrow during Intro or while the point lies inside the screen grown by the
			// indicator's width on all four sides.
			if (Intro || (FinishScreenPos.x > 0 - FinishIndicator.sizeDelta.x && FinishScreenPos.x < Screen.width + FinishIndicator.sizeDelta.x && FinishScreenPos.y > 0 - FinishIndicator.sizeDelta.x && FinishScreenPos.y < Screen.height + FinishIndicator.sizeDelta.x)) {
				FinishIndicator.gameObject.SetActive(false);
			} else {
				FinishIndicator.gameObject.SetActive (true);

				// Half the screen size, i.e. the centre; subtracting it makes the position
				// centre-relative.
				Vector3 Cam = new Vector3 (Screen.width, Screen.height, 0) / 2;
				FinishScreenPos -= Cam;

				// Subtracting 90 degrees swaps the roles: cosAngle becomes sin of the true
				// direction and sinAngle its cos, so (sinAngle, cosAngle) is a unit vector toward
				// the target. A target straight right gives sinAngle 1 and cosAngle 0.
				float Angle = Mathf.Atan2 (FinishScreenPos.y, FinishScreenPos.x);
				Angle -= 90f * Mathf.Deg2Rad;

				float cosAngle = Mathf.Cos (Angle);
				float sinAngle = -Mathf.Sin (Angle);

				FinishScreenPos = Cam + new Vector3 (sinAngle * 150, cosAngle * 150, 0);

				// Slope dy/dx of the ray from the centre. For a target straight up or down
				// sinAngle is 0, m is infinite, and the x computed below becomes 0.
				float m = cosAngle / sinAngle;

				// Half-extents the arrow centre may reach: half screen minus half indicator, with
				// Menus.ScreenSafeArea.x also taken off horizontally.
				Vector3 screenBounds = new Vector3(Cam.x - FinishIndicator.sizeDelta.x * 0.5f - Menus.ScreenSafeArea.x, Cam.y - FinishIndicator.sizeDelta.y * 0.5f, 0);
				// Intersects the ray with the top edge (target above) or bottom edge. Example:
				// bounds (490,910) and a 45 degree up-right target give m 1 and (910,910).
				if (cosAngle > 0) {
					FinishScreenPos = new Vector3 (screenBounds.y / m, screenBounds.y, 0);
				} else {
					FinishScreenPos = new Vector3 (-screenBounds.y / m, -screenBounds.y, 0);
				}
				// If that hit lies past a side, uses the side edge instead. In the example x 910
				// exceeds 490, so the result is (490,490), and adding Cam gives the screen point.
				if (FinishScreenPos.x > screenBounds.x) {
					FinishScreenPos = new Vector3 (screenBounds.x, screenBounds.x * m, 0);
				} else if (FinishScreenPos.x < -screenBounds.x) {
					FinishScreenPos = new Vector3 (-screenBounds.x, -screenBounds.x * m, 0);
				}

				FinishScreenPos += Cam;

				Vector2 point;
				// Converts the screen point into canvas-local space and back to world through the
				// canvas transform. Only x and y are written; z is kept.
				RectTransformUtility.ScreenPointToLocalPointInRectangle (Menus.MainCanvasRect, FinishScreenPos, UICam, out point);
				FinishIndicator.position = new Vector3 (Menus.MainCanvas.transform.TransformPoint(point).x, FinishIndicator.position.y, FinishIndicator.position.z);
				FinishIndicator.position = new Vector3 (FinishIndicator.position.x, Menus.MainCanvas.transform.TransformPoint(point).y, FinishIndicator.position.z);
			}

			// Same edge-clamping as the finish arrow. It reuses FinishIndicator's size for margin
			// and bounds and takes no safe-area offset.
			Vector3 StartScreenPos = GetComponent<Camera>().WorldToScreenPoint(new Vector3(TrackStartPos.x, TrackStartPos.y, 0));
			if (Intro || (StartScreenPos.x > 0 - FinishIndicator.sizeDelta.x && StartScreenPos.x < Screen.width + FinishIndicator.sizeDelta.x && StartScreenPos.y > 0 - FinishIndicator.sizeDelta.x && StartScreenPos.y < Screen.height + FinishIndicator.sizeDelta.x)) {
				StartIndicator.gameObject.SetActive(false);
			} else if (Menus.GameMode == 0) {
				StartIndicator.gameObject.SetActive (true);

				Vector3 Cam = new Vector3 (Screen.width, Screen.height, 0) / 2;
				StartScreenPos -= Cam;

				float Angle = Mathf.Atan2 (StartScreenPos.y, StartScreenPos.x);
				Angle -= 90f * Mathf.Deg2Rad;

				float cosAngle = Mathf.Cos (Angle);
				float sinAngle = -Mathf.Sin (Angle);

				StartScreenPos = Cam + new Vector3 (sinAngle * 150, cosAngle * 150, 0);

				float m = cosAngle / sinAngle;

				Vector3 screenBounds = new Vector3(Cam.x - FinishIndicator.sizeDelta.x * 0.5f, Cam.y - FinishIndicator.sizeDelta.y * 0.5f, 0);
				if (cosAngle > 0) {
					StartScreenPos = new Vector3 (screenBounds.y / m, screenBounds.y, 0);
				} else {
					StartScreenPos = new Vector3 (-screenBounds.y / m, -screenBounds.y, 0);
				}
				if (StartScreenPos.x > screenBounds.x) {
					StartScreenPos = new Vector3 (screenBounds.x, screenBounds.x * m, 0);
				} else if (StartScreenPos.x < -screenBounds.x) {
					StartScreenPos = new Vector3 (-screenBounds.x, -screenBounds.x * m, 0);
				}

				StartScreenPos += Cam;

				Vector2 point;
				RectTransformUtility.ScreenPointToLocalPointInRectangle (Menus.MainCanvasRect, StartScreenPos, UICam, out point);
				StartIndicator.position = new Vector3 (Menus.MainCanvas.transform.TransformPoint(point).x, StartIndicator.position.y, StartIndicator.position.z);
				StartIndicator.position = new Vector3 (StartIndicator.position.x, Menus.MainCanvas.transform.TransformPoint(point).y, StartIndicator.position.z);
			}
		}

		//The basics of how the game works
		if (Dropped) {
			// Match time only runs after the drop.
			MatchTime += Time.deltaTime;
		}

		if (IsBuilding) { //If this is the build phase
			// Vector2.zero marks an unfilled slot, so the first finger fills index 0 and the
			// second fills index 1.
			Vector2[] ScreenPos = new Vector2[2]; //0=Two finger hold position 1, 1=Two finger hold position 2

			// A flashing (selected) piece switches input to piece editing; otherwise touches move
			// the camera.
			if (FlashingHolder) { //If the player is currently holding something;

				int i = 0;

				// Only the first two touches are handled.
				foreach (CustomTouch Finger in Menus.Touches) {
					i++;
					if (i > 2) break;

					// ManipulatingObject blocks single-finger dragging below until every finger is
					// lifted.
					if (Menus.Touches.Length > 1) {
						ManipulatingObject = true;

						//Check to see if the player is intending to interact with the hold item
						if (!DraggingObject && Finger.phase == TouchPhase.Began)
							DraggingObject = FlashingHolder;
						if (!DraggingObject) continue;
						// Once a slide has started this gesture, two-finger rotate and scale are
						// skipped.
						if (!SlidThisFrame) {
							if (ScreenPos[0] == Vector2.zero)
								ScreenPos[0] = Finger.position;
							else {
								ScreenPos[1] = Finger.position;

								//Two finger manipulation
								if (FlashingHolder.layer != 12 && FlashingHolder.layer != 13) {
									Vector2 pos1 = ScreenPos[0];
									Vector2 pos2 = ScreenPos[1];
									float Angle = Mathf.Atan2 (pos1.y - pos2.y, pos1.x - pos2.x) * 180 / Mathf.PI;
									// Zero means no baseline yet (reset when fewer than two
									// touches remain), so the first two-finger frame only records
									// angle and distance.
									if (TwoFingersAngleLastFrame != 0) {
										// DeltaAngle gives the shortest signed change since last
										// frame; the result is then rounded to 0.1 degree.
										FlashingHolder.transform.Rotate (new Vector3 (0, 0, Mathf.DeltaAngle (Angle, TwoFingersAngleLastFrame)));
										FlashingHolder.transform.eulerAngles = new Vector3 (FlashingHolder.transform.eulerAngles.x, FlashingHolder.transform.eulerAngles.y, Mathf.Round (FlashingHolder.transform.eulerAngles.z * 10) * 0.1f);
										// Example: fingers spread 30 px at DPI 300 with deltaTime
										// 0.016 gives 30*0.016*1*0.2 = 0.096. A scale of 1 becomes
										// 1.096, rounded to 1.1.
										float dScale = (Vector2.Distance (ScreenPos [0], ScreenPos [1]) - TwoFingersDistanceLastFrame) * Time.deltaTime * (300f / Settings.DPI) * 0.2F;
										Vector3 LastFrameLocalScale = FlashingHolder.transform.localScale;
										FlashingHolder.transform.localScale = new Vector3 (FlashingHolder.transform.localScale.x + FlashingHolder.transform.localScale.x * dScale, FlashingHolder.transform.localScale.y, FlashingHolder.transform.localScale.z);
										FlashingHolder.transform.localScale = new Vector3 (Mathf.Round (FlashingHolder.transform.localScale.x * 100) * 0.01f, FlashingHolder.transform.localScale.y, FlashingHolder.transform.localScale.z);
										// Copies x into y so scaling stays uniform in the plane; z
										// is untouched.
										FlashingHolder.transform.localScale = new Vector3 (FlashingHolder.transform.localScale.x, FlashingHolder.transform.localScale.x, FlashingHolder.transform.localScale.z);
										// Outside 0.1 to 4, the scale reverts to its value before
										// this frame.
										if (FlashingHolder.transform.localScale.x < 0.1f || FlashingHolder.transform.localScale.x > 4)
											FlashingHolder.transform.localScale = LastFrameLocalScale;
									}
									TwoFingersAngleLastFrame = Angle;
									TwoFingersDistanceLastFrame = Vector2.Distance (ScreenPos [0], ScreenPos [1]);
								}
							}
						}
					}

					//Single finger manipulation
					if (Menu.Began (Finger)) {
						// TouchStart is the origin for the slide threshold.
						TouchStart = Finger.position;
					} else if (Menu.Moved (Finger) || Menu.Stationary (Finger)) {
						if (Menus.Touches.Length == 1 && !ManipulatingObject) {
							if (DraggingObject) {
								Vector3 LastPos = DraggingObject.transform.position;
								// Passing the camera's negated z as depth maps the finger onto the
								// z = 0 plane. PieceDragOffset keeps the grab point under the
								// finger, and the result is snapped to 0.01 units with z forced to
								// 0.
								DraggingObject.transform.position = GetComponent<Camera> ().ScreenToWorldPoint (new Vector3 (Finger.position.x, Finger.position.y, -transform.position.z)) + new Vector3 (PieceDragOffset.x, PieceDragOffset.y, 0);
								DraggingObject.transform.position = new Vector3 (Mathf.Round (DraggingObject.transform.position.x * 100) / 100, DraggingObject.transform.position.y, DraggingObject.transform.position.z);
								DraggingObject.transform.position = new Vector3 (DraggingObject.transform.position.x, Mathf.Round (DraggingObject.transform.position.y * 100) / 100, DraggingObject.transform.position.z);
								DraggingObject.transform.position = new Vector3 (DraggingObject.transform.position.x, DraggingObject.transform.position.y, 0);
	
								//Do not over extend above
								if (DraggingObject.layer == 12) {
									if (Vector3.Distance (new Vector3 (DraggingObject.transform.position.x, DraggingObject.transform.position.y, 0), TrackEndPos) < 4)
										DraggingObject.transform.position = LastPos;
								}
								if (DraggingObject.layer == 13) {
									if (Vector3.Distance (new Vector3 (DraggingObject.transform.position.x, DraggingObject.transform.position.y, 0), TrackStartPos) < 4)
										DraggingObject.transform.position = LastPos;
								}
	
								//Update Track start and end points
								if (DraggingObject.layer == 12) {
									TrackStartPos = new Vector3 (DraggingObject.transform.position.x, DraggingObject.transform.position.y, 0);
								} else if (DraggingObject.layer == 13) {
									TrackEndPos = new Vector3 (DraggingObject.transform.position.x, DraggingObject.transform.position.y, 0);
								}
							}
							//Camera Movement over the edge of the screen
							if (DraggingObject) {
								Vector3 LastFramePos = transform.position;

								// Edge-scroll: the margin is 80 px at DPI 300. Example: width 1080
								// and finger at 1060 give 60 px into the margin, times deltaTime
								// 0.016 times 100/300, about 0.32 units per frame at default zoom.
								// The other three lines repeat this for left, top and bottom.
								float MoveAmount = Mathf.Clamp (Finger.position.x + 80 * (Settings.DPI / 300) - Screen.width, 0, 9999) * Time.deltaTime * (100f / Settings.DPI) * (GetComponent<Camera> ().orthographicSize / BuildDefaultSize);
								transform.position = new Vector3 (transform.position.x + MoveAmount, transform.position.y, transform.position.z);

								MoveAmount = Mathf.Clamp (80 * (Settings.DPI / 300) - Finger.position.x, 0, 9999) * Time.deltaTime * (100f / Settings.DPI) * (GetComponent<Camera> ().orthographicSize / BuildDefaultSize);
								transform.position = new Vector3 (transform.position.x - MoveAmount, transform.position.y, transform.position.z);

								MoveAmount = Mathf.Clamp (Finger.position.y + 80 * (Settings.DPI / 300) - Screen.height, 0, 9999) * Time.deltaTime * (100f / Settings.DPI) * (GetComponent<Camera> ().orthographicSize / BuildDefaultSize);
								transform.position = new Vector3 (transform.position.x, transform.position.y + MoveAmount, transform.position.z);

								MoveAmount = Mathf.Clamp (80 * (Settings.DPI / 300) - Finger.position.y, 0, 9999) * Time.deltaTime * (100f / Settings.DPI) * (GetComponent<Camera> ().orthographicSize / BuildDefaultSize);
								transform.position = new Vector3 (transform.position.x, transform.position.y - MoveAmount, transform.position.z);

								// Keeps the camera within BuildLimit on both axes. The clouds then
								// move by the opposite of the actual (clamped) camera change.
								transform.position = new Vector3 (Mathf.Clamp (transform.position.x, -BuildLimit, BuildLimit), transform.position.y, transform.position.z);
								transform.position = new Vector3 (transform.position.x, Mathf.Clamp (transform.position.y, -BuildLimit, BuildLimit), transform.position.z);

								Vector3 ChangeInLastFrame = transform.position - LastFramePos;
								CloudHolder.Translate (-ChangeInLastFrame, Space.World);
							//Basically if the screen is being panned while holding something
							} else if (!SlidThisFrame && !(Vector2.Distance (Finger.position, TouchStart) <= Settings.DPI * 1f / 80)) {
								SlidThisFrame = true;

								Vector3 TouchPos = GetComponent<Camera>().ScreenToWorldPoint (new Vector3(Finger.position.x, Finger.position.y, -transform.position.z));
								PieceDragOffset = new Vector2 (FlashingHolder.transform.position.x - TouchPos.x, FlashingHolder.transform.position.y - TouchPos.y);

								DraggingObject = FlashingHolder.gameObject;
							}
						}
					} else if (Menu.Ended (Finger) && DraggingObject) {
						//Once the player lifts their fingers
						DropDraggingObject ();
					}
				}

				// Fewer than two fingers clears the rotate/scale baselines so the next two-finger
				// gesture starts fresh.
				if (Menus.Touches.Length < 2) {
					TwoFingersAngleLastFrame = 0;
					TwoFingersDistanceLastFrame = 0;
				}

				// All fingers up ends the gesture and re-enables single-finger dragging.
				if (Menus.Touches.Length == 0) {
					ManipulatingObject = false;
					SlidThisFrame = false;
				}
			} else {
				int i = 0;

				foreach (CustomTouch Finger in Menus.Touches) { //Assings screen positions to the first two fingers
					i++;
					if (i > 2) break;
					if (ScreenPos[0] == Vector2.zero)
						ScreenPos [0] = Finger.position;
					else {
						ScreenPos [1] = Finger.position;
					}

					if (Menu.Began (Finger)) { //On touch
						// Any new touch in camera mode stores false under "TrackCleared" plus the
						// visible slot.
						Saver.Set("TrackCleared" + VisibleSlot, false);
						SlidingFinger = Finger.fingerId;
						TouchStart = Finger.position;
						TouchLastFrame = Finger.position;
						// Reads Input.touchCount here, not Menus.Touches.
						if (Input.touchCount > 1) {
							TwoFingersLastFrame[0] = ScreenPos[0];
							TwoFingersLastFrame[1] = ScreenPos[1];
						}
					} else if (Menu.Stationary (Finger)) { //Reduces camera momentum
						if (Finger.fingerId == SlidingFinger && Menus.Touches.Length == 1) {
							CamInertia = Vector2.Lerp(CamInertia, Vector2.zero, Time.deltaTime * 30);
						}
					} else if (Menu.Moved (Finger)) { //Pan the camera
						if (Finger.fingerId == SlidingFinger && Menus.Touches.Length == 1) {
							if (!(Vector2.Distance (Finger.position, TouchStart) <= Settings.DPI * 1f / 80))
								SlidThisFrame = true;
							// The pan moves CamOffset by finger travel in inches (pixels/DPI), and
							// inertia gets six times that (0.15*40). After a zoom, PannedOrZoomed
							// blocks panning until all fingers lift.
							if (SlidThisFrame && !PannedOrZoomed) { //Screen HAS to be being panned
								CamOffset.x -= (Finger.position.x - TouchLastFrame.x) / Settings.DPI;
								CamInertia.x -= ((Finger.position.x - TouchLastFrame.x) / Settings.DPI) * 0.15f * 40;
								CamOffset.y -= (Finger.position.y - TouchLastFrame.y) / Settings.DPI;
								CamInertia.y -= ((Finger.position.y - TouchLastFrame.y) / Settings.DPI) * 0.15f * 40;
							}
							TouchLastFrame = Finger.position;
						}
					} else if (Menu.Ended (Finger) && !SlidThisFrame && !PannedOrZoomed) { //Select if drag is not detected
						RaycastHit Hit = new RaycastHit ();
						Ray ray = GetComponent<Camera>().ScreenPointToRay (new Vector3(Finger.position.x, Finger.position.y, 0));
						if (Physics.Raycast (ray, out Hit, 9999)) {
							GameObject go = null;
							if (Hit.collider.gameObject.layer == 12 || Hit.collider.gameObject.layer == 13) {
								go = Hit.collider.gameObject;
							} else {
								go = Hit.collider.transform.parent.gameObject;
							}
							StartCoroutine ("FlashPiece", go);
						}
					}
				}

				// On release, the remaining inertia is added once to CamOffset and the gesture
				// flags reset.
				if (Menus.Touches.Length == 0) {
					SlidThisFrame = false;
					CamOffset.x += CamInertia.x;
					CamOffset.y += CamInertia.y;
					PannedOrZoomed = false;
				}

				// Spreading the fingers shrinks orthographicSize (zooms in). Example: a 150 px
				// wider spread at DPI 300 is 0.5 inch, so the size drops by 2. The size is then
				// clamped to 1 to 30 and momentum is cancelled.
				if (Menus.Touches.Length == 2) { //Zoom the camera. Pan not supported yet
					PannedOrZoomed = true;
					GetComponent<Camera>().orthographicSize = GetComponent<Camera>().orthographicSize + -4f * ((Vector2.Distance (ScreenPos [0], ScreenPos [1]) - Vector2.Distance (TwoFingersLastFrame [0], TwoFingersLastFrame [1])) / Settings.DPI);
					GetComponent<Camera>().orthographicSize = Mathf.Clamp (GetComponent<Camera>().orthographicSize, 1, 30);
					TwoFingersLastFrame [0] = ScreenPos [0];
					TwoFingersLastFrame [1] = ScreenPos [1];
					CamInertia = Vector2.zero;
				}

				// Inertia decays toward zero every frame at deltaTime*8.
				CamInertia = Vector2.Lerp (CamInertia, Vector2.zero, Time.deltaTime * 8);

				//Update Camera position
				Vector3 LastFramePos = transform.position;
				// Inertia is scaled by current size over BuildDefaultSize, so panning covers more
				// world units when zoomed out.
				transform.position = new Vector3 (transform.position.x + CamInertia.x * (GetComponent<Camera>().orthographicSize / BuildDefaultSize), transform.position.y, transform.position.z);
				transform.position = new Vector3 (transform.position.x, transform.position.y + CamInertia.y * (GetComponent<Camera>().orthographicSize / BuildDefaultSize), transform.position.z);
				transform.position = new Vector3 (Mathf.Clamp (transform.position.x, -BuildLimit, BuildLimit), transform.position.y, transform.position.z);
				transform.position = new Vector3 (transform.position.x, Mathf.Clamp (transform.position.y, -BuildLimit, BuildLimit), transform.position.z);

				//Clouds
				Vector3 ChangeInLastFrame = transform.position - LastFramePos;
				CloudHolder.Translate (-ChangeInLastFrame, Space.World);
			}
		} else { //Game Phase
			// Joystick and timers run only outside mode 0 and after the intro; mode -2 skips the
			// time labels.
			if (Menus.GameMode != 0 && !Intro) {
				if (Menus.GameMode != -2) {
					// Slot 3 shows the running match time. The others show record times, left
					// blank while a record is 0.
					for (int i = 0; i < InGameTimes.Length; i++) {
						if (i == 3)
							InGameTimes [i].text = SecondsToBreakdown (MatchTime);
						else {
							if (ActiveTrackRecordTimes [i] == 0) {
								InGameTimes [i].text = string.Empty;
							} else {
								InGameTimes [i].text = SecondsToBreakdown (ActiveTrackRecordTimes [i]);
							}
						}
					}
				}
				// Only the first touch is read, because the loop always breaks after one pass.
				foreach (CustomTouch Finger in Menus.Touches) {
					TouchedYet = true;
					if (Menu.Began (Finger) || Menu.Moved (Finger) || Menu.Stationary (Finger)) {
						PosToUse = Finger.position;

						Vector2 point;
						RectTransformUtility.ScreenPointToLocalPointInRectangle (JoystickToUse, PosToUse, UICam, out point);
						// Dividing by half the width maps the joystick area to -1..1; the width is
						// used for both axes. MoveTowards from zero with a limit of 1 caps the
						// length, e.g. (1.2, 0.9) of length 1.5 becomes (0.8, 0.6).
						point = point / JoystickToUse.sizeDelta.x * 2; //-1 to 1 on both axes
						point = Vector2.MoveTowards (Vector2.zero, point, 1f);

						// Moves the pointer by half its parent's size times the normalised point.
						InGameJoystickPointer.localPosition = new Vector3 (InGameJoystickPointer.transform.parent.GetComponent<RectTransform>().sizeDelta.x * 0.5f * point.x, InGameJoystickPointer.localPosition.y, InGameJoystickPointer.localPosition.z);
						InGameJoystickPointer.localPosition = new Vector3 (InGameJoystickPointer.localPosition.x, InGameJoystickPointer.transform.parent.GetComponent<RectTransform>().sizeDelta.y * 0.5f * point.y, InGameJoystickPointer.localPosition.z);
					}
					break;
				}
				// With no touch, the pointer shows BigPoint, capped to unit length the same way.
				if (Menus.Touches.Length == 0) {
					Vector2 point;
					point = Vector2.MoveTowards (Vector2.zero, BigPoint, 1f);

					InGameJoystickPointer.localPosition = new Vector3 (InGameJoystickPointer.transform.parent.GetComponent<RectTransform>().sizeDelta.x * 0.5f * point.x, InGameJoystickPointer.localPosition.y, InGameJoystickPointer.localPosition.z);
					InGameJoystickPointer.localPosition = new Vector3 (InGameJoystickPointer.localPosition.x, InGameJoystickPointer.transform.parent.GetComponent<RectTransform>().sizeDelta.y * 0.5f * point.y, InGameJoystickPointer.localPosition.z);

				}

				// Activity counts seconds during which any finger is down.
				if (Menus.Touches.Length > 0)
					Activity += Time.deltaTime;

				//Tutorial
				if (TutorialPlaythrough) {
					// Torso x above -0.5 shows tutorial step 6; between -3.2 and -0.5 it shows
					// step 5; further left it shows none.
					if (Torso.position.x > -0.5f)
						Tutorial (6);
					else if (Torso.position.x > -3.2f)
						Tutorial (5);
				}
			}
			// Touches are handed on every game-phase frame, including mode 0 and the intro.
			nDraw.TakeTouches (Menus.Touches);
		}
	}

	/// <summary>
	/// Returns false here; being virtual, a subclass may override it.
	/// </summary>
	public virtual bool CheckIntersection() {
		return false;
	}
}
