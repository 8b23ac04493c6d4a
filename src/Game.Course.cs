/*
 * Runs a physics-driven hammer-and-torso race and the course-building and slot menus around it.
 * During a race (GameMode nonzero and Intro false), FixedUpdate turns the on-screen joystick point
 * into a hammer target around the torso and drives the hammer toward it with impulses. It reads
 * NewBehaviourScript and Tors contact counters to switch torso drag and to push the torso off the
 * terrain, and LateUpdate then eases the camera after the torso. GameOver turns a finish time into
 * earnings and hands them to CrewReport, which posts them. On the build side,
 * BuildTrackCreatedObjects is kept in step with dragged pieces, serialised per slot through Saver
 * keys such as "TrackData" plus the slot number, and uploaded by ReportTrack, which stores the
 * returned share code.
 */
using UnityEngine;
using UnityEngine.UI;
public partial class Game : MonoBehaviour
{
    public virtual void LateUpdate()
    {
        // Camera follow runs only outside the menus (GameMode 0) and after the intro, the same
        // gate FixedUpdate uses.
        if (Menus.GameMode != 0 && !Intro)
        {
            float X = default(float);
            // The horizontal offset flips with handedness, which keeps the torso off to the side
            // away from the joystick that FixedUpdate activates.
            if (Saver.GetBoolean("LeftHanded"))
            {
                X = - 0.8f;
            }
            else
            {
                X = 0.8f;
            }
            Vector3 OldPos = transform.position;
            // The target is the torso plus (X, -half torso height, 0). For example, right-handed
            // with the torso at (10, 5) and scale y 2 gives (10.8, 4). Lerp by deltaTime*4 closes
            // about 7% of the gap per frame at 60 fps, and Lerp clamps t to 1 on very long frames.
            Vector3 NewPos = Vector3.Lerp(transform.position, Torso.transform.position - new UnityEngine.Vector3(- X, Torso.transform.localScale.y * 0.5f, (float)0), UnityEngine.Time.deltaTime * 4f);
            // Only x and y follow; the camera keeps its own depth.
            transform.position = new UnityEngine.Vector3(NewPos.x, NewPos.y, transform.position.z);
            // This is the camera's actual step this frame, measured after the z was restored.
            Vector3 Dif = transform.position - OldPos;
            // CloudHolder is moved by the opposite of the camera step along its own local axes, so
            // it is offset against the camera motion.
            CloudHolder.Translate((-Dif), Space.Self);
        }
    }
    public virtual void FixedUpdate()
    {
        if (Menus.GameMode != 0 && !Intro)
        {
            // These timers accumulate physics time only while racing.
            TheC += UnityEngine.Time.fixedDeltaTime;
            Counter += UnityEngine.Time.fixedDeltaTime;
            // Cleared each step so a failed screen-to-rect conversion does not reuse last step's
            // point.
            BigPoint = UnityEngine.Vector2.zero;
            // Handedness is reapplied every physics step: it picks the active joystick, reparents
            // the pointer and mirrors InGameBox to the opposite screen edge.
            if (Saver.GetBoolean("LeftHanded"))
            {
                JoystickToUse = JoystickLeft;
                JoystickLeft.gameObject.SetActive(true);
                JoystickRight.gameObject.SetActive(false);
                InGameJoystickPointer.transform.SetParent(JoystickLeft);
                InGameBox.anchorMin = new Vector2(1, InGameBox.anchorMin.y);
                InGameBox.anchorMax = new Vector2(1, InGameBox.anchorMax.y);
                InGameBox.anchoredPosition = new Vector2(- 102, InGameBox.anchoredPosition.y);
            }
            else
            {
                JoystickToUse = JoystickRight;
                JoystickLeft.gameObject.SetActive(false);
                JoystickRight.gameObject.SetActive(true);
                InGameJoystickPointer.transform.SetParent(JoystickRight);
                InGameBox.anchorMin = new Vector2(0, InGameBox.anchorMin.y);
                InGameBox.anchorMax = new Vector2(0, InGameBox.anchorMax.y);
                InGameBox.anchoredPosition = new Vector2(103, InGameBox.anchoredPosition.y);
            }
            // Reparenting can change the pointer's local scale, so it is reset to one.
            InGameJoystickPointer.transform.localScale = UnityEngine.Vector3.one;
            // Converts the current touch or mouse position (PosToUse) into a local point inside
            // the active joystick rect, seen through UICam.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(JoystickToUse, PosToUse, UICam, out BigPoint);
            // Normalises by half the rect width, so an offset of half the width becomes 1. For
            // example, width 200 and local x 50 give 0.5. Points outside the pad exceed 1.
            BigPoint = BigPoint / JoystickToUse.sizeDelta.x * 2;
            // Until the first touch, the aim is fixed slightly below the torso, so the hammer
            // rests under the character.
            if (!TouchedYet)
            {
                BigPoint = new Vector2((float)0, - 0.3f);
            }
            MousePos = BigPoint;
            // Scales the stick vector into world units around the torso. MousePos can be longer
            // than 1, so this point may lie beyond reach.
            Vector3 MouseWorldPoint = Torso.position + (Vector3)(MaxDistanceFromTorsoToHammer * MousePos);
            MouseWorldPoint.z = 0;
            Vector3 HammerPos = Hammer.position;
            HammerPos.z = 0;
            Vector3 TorsoPos = Torso.position;
            TorsoPos.z = 0;
            // MoveTowards caps the target at MaxDistanceFromTorsoToHammer from the torso. For
            // example, with a reach of 2 and MousePos (1.5, 0), the point 3 units right is clamped
            // to 2 units right.
            Vector3 HammerTargetPoint = Vector3.MoveTowards(TorsoPos, MouseWorldPoint, MaxDistanceFromTorsoToHammer);
            HammerTargetPoint.z = 0;
            // Val is the hammer's positional error in the 2D plane, and it is used below as an
            // impulse of 20 times the error each step.
            Val = HammerTargetPoint - HammerPos;
            Val.z = 0;
            // The dummy is moved to the target in x and y while keeping its own z; it is the point
            // the follow body chases.
            Vector3 DummyPos = HammerDummy.position;
            DummyPos.x = HammerTargetPoint.x;
            HammerDummy.position = DummyPos;
            DummyPos = HammerDummy.position;
            DummyPos.y = HammerTargetPoint.y;
            HammerDummy.position = DummyPos;
            Vector2 TorsoPos_ = new Vector2(Torso.position.x, Torso.position.y);
            Vector2 MousePos_ = new Vector2(Hammer.position.x, Hammer.position.y);
            // Gives the angle in degrees of the torso as seen from the hammer, plus 90. A hammer
            // straight below the torso gives 90 + 90 = 180.
            float Angle = UnityEngine.Mathf.Atan2(TorsoPos_.y - MousePos_.y, TorsoPos_.x - MousePos_.x) * 180 / UnityEngine.Mathf.PI + 90;
            ((Rigidbody)Hammer.GetComponent(typeof(Rigidbody))).AddForce((Val) * 20, ForceMode.Impulse);
            ((Rigidbody)Hammer.GetComponent(typeof(Rigidbody))).rotation = UnityEngine.Quaternion.Euler(new Vector3((float)0, (float)0, Angle));
            // The world follow body is pulled toward the dummy with the same proportional impulse
            // scheme as the hammer.
            InGameWorldHammerFollow.AddForce((HammerDummy.position - InGameWorldHammerFollow.position) * 20, ForceMode.Impulse);
            // Dif is the hammer's offset from where it should be. A positive y means something is
            // holding the hammer above its target.
            Vector3 Dif = new Vector3(Hammer.position.x, Hammer.position.y, (float)0) - HammerTargetPoint;
            // Heavy mode needs all of the following: the stick has barely moved (under 0.04),
            // MouseHeldLastFrame is set, both bodies are slow, the hammer touches something
            // (ColsHit > 0), the torso touches nothing, and the hammer sits above its target. Drag
            // 10 then lets the torso hang from the hammer.
            if (Vector2.Distance(MousePos, MouseLast) < 0.04f && MouseHeldLastFrame == true && Hammer.velocity.magnitude < 1 && Torso.velocity.magnitude < 2 && NewBehaviourScript.ColsHit > 0 && Tors.TorsHit == 0 && Dif.y > 0.05f)
            {
                Torso.drag = (float)10;
                Heavy = true;
            }
            else
            {
                Torso.drag = (float)1;
                Heavy = false;
            }
            if (Vector2.Distance(MousePos, MouseLast) < 0.04f) MouseHeldLastFrame = true;
            // A hammer stretched over 1.4 units from the torso while in contact overrides the drag
            // with 30, even after the branch above set 1.
            if (Vector2.Distance(new Vector2(Hammer.position.x, Hammer.position.y), new Vector2(Torso.position.x, Torso.position.y)) > 1.4f && NewBehaviourScript.ColsHit > 0)
            {
                Torso.drag = (float)30;
                Heavy = true;
            }
            // Upright control reads the torso's z angle in Unity's 0–360 range and maps it to
            // signed errors.
            float RightAngle = Torso.rotation.eulerAngles.z;
            float FloatError1 = default(float);
            float FloatError2 = default(float);
            float Acceptable = 25;
            // FloatError2 is the full signed tilt; FloatError1 is only the part beyond the ±25°
            // band. For example, 40° gives 15 and 40, a torque of -1.5 - 0.04. At 300°,
            // FloatError1 is -35 and FloatError2 is -60, a torque of +3.5 + 0.06. At exactly 180°
            // both branches are skipped and both errors stay 0.
            if (RightAngle < 180)
            {
                if (RightAngle <= Acceptable == false)
                {
                    FloatError1 = RightAngle - Acceptable;
                }
                FloatError2 = RightAngle;
            }
            else
            {
                if (RightAngle > 180)
                {
                    if (RightAngle >= 360 - Acceptable == false)
                    {
                        FloatError1 = 360 - Acceptable - RightAngle;
                        FloatError1 = -FloatError1;
                    }
                    FloatError2 = 360 - RightAngle;
                    FloatError2 = -FloatError2;
                }
            }
            // The full tilt gets a weak restoring impulse, while tilt beyond the band gets one a
            // hundred times stronger.
            Torso.AddTorque(new Vector3((float)0, (float)0, -FloatError2 * 0.001f), ForceMode.Impulse);
            Torso.AddTorque(new Vector3((float)0, (float)0, -FloatError1 * 0.1f), ForceMode.Impulse);
            // Launching only works while the hammer is touching something.
            if (NewBehaviourScript.ColsHit > 0)
            {
                // On the first contact step after being airborne, TargetPos is re-anchored to the
                // torso's current planar position.
                if (SkipFrame)
                {
                    SkipFrame = false;
                    TargetPos = Torso.position;
                    TargetPos.z = 0;
                }
                if (NewBehaviourScript.Imp != Vector3.zero)
                {
                    // Each axis pushes the torso by 3 times the hammer's offset, but only when
                    // that offset has the same sign as last step's. Mathf.Sign returns 1 for zero,
                    // so a zero offset counts as positive.
                    if (UnityEngine.Mathf.Sign(Dif.x) == UnityEngine.Mathf.Sign(MouseDifferenceLast.x))
                    {
                        Torso.AddForce(new Vector3(Dif.x * 3, (float)0, (float)0), ForceMode.Impulse);
                    }
                    if (UnityEngine.Mathf.Sign(Dif.y) == UnityEngine.Mathf.Sign(MouseDifferenceLast.y))
                    {
                        Torso.AddForce(new Vector3((float)0, Dif.y * 3, (float)0), ForceMode.Impulse);
                    }
                }
            }
            else
            {
                // While the hammer is airborne, the next contact step is flagged to re-anchor
                // TargetPos.
                SkipFrame = true;
            }
            // If the hammer is left more than 3 units from its target, it is teleported there
            // through MovePosition rather than pushed.
            if (Vector2.Distance((Vector2)HammerTargetPoint, (Vector2)HammerPos) > 3)
            {
                Hammer.MovePosition(new Vector3(HammerTargetPoint.x, HammerTargetPoint.y, Hammer.position.z));
            }
            // Clamps torso speed to 10 while keeping its direction.
            if (Torso.velocity.magnitude > 10)
            {
                Torso.velocity = Torso.velocity.normalized * 10;
            }
            // These values feed the next step's stillness test and the sign comparison in the
            // launch logic.
            MouseLast = MousePos;
            MouseDifferenceLast = Dif;
            // OutOfBoundsing latches, so the reload below starts only once. Staying within
            // BuildLimit + 20 on both axes returns early.
            if (OutOfBoundsing == false)
            {
                if (! (UnityEngine.Mathf.Abs(Torso.position.x) > BuildLimit + 20))
                    if (UnityEngine.Mathf.Abs(Torso.position.y) <= BuildLimit + 20)
                    {
                        return;
                    }
                OutOfBoundsing = true;
                // GameMode -2 loads with 0; every other race mode sets TrackRestart and loads with
                // -1.
                if (Menus.GameMode == -2)
                {
                    StartCoroutine(Menu.LoadGame(0));
                }
                else
                {
                    TrackRestart = true;
                    StartCoroutine(Menu.LoadGame(-1));
                }
            }
        }
    }
    /// <summary>
    /// Highlights a piece for as long as it is the dragged object or nDraw's object, re-colouring
    /// once per frame end.
    /// </summary>
    public virtual System.Collections.IEnumerator PulsePiece(GameObject Obj)
    {
        Renderer[] Renderers = Obj.GetComponentsInChildren<Renderer>();
        // There are two slots per renderer. Both hold the same per-renderer material instance that
        // Renderer.material returns.
        Material[] Mats = new Material[(int)(Renderers.Length * 2)];
        int RendererIndex = 0;
        while (RendererIndex < Renderers.Length)
        {
            Mats[RendererIndex * 2] = Renderers[RendererIndex].material;
            Mats[RendererIndex * 2 + 1] = Mats[RendererIndex * 2];
            RendererIndex += 1;
        }
        float Pulse = default(float);
        while (Obj == DraggingObject || Obj == nDraw.gameObject)
        {
            yield return new UnityEngine.WaitForEndOfFrame();
            // The Pulse expression evaluates to between 0 and 2. Because % binds before the -2,
            // twice |1.5+1.1sin| ranges over 0.8–5.2, then mod 4, minus 2, and abs. Color.Lerp
            // clamps t, so any value at or above 1 gives the full target colour.
            Pulse = UnityEngine.Mathf.Abs(-2 + (2 * UnityEngine.Mathf.Abs(1.5f + (1.1f * UnityEngine.Mathf.Sin((Time.timeSinceLevelLoad - 0.25f) * 5)))) % 4);
            int i = 0;
            while (i < UnityScript.Lang.Extensions.get_length((System.Array)Renderers))
            {
                Mats[i * 2].color = Color.Lerp(Color.white, new UnityEngine.Color((float)56 / 255, (float)179 / 255, (float)210 / 255), Pulse);
                Mats[i * 2 + 1].color = Color.Lerp(Color.black, new UnityEngine.Color((float)3 / 255, (float)242 / 255, (float)98 / 255), Pulse);
                i++;
            }
        }
    }
    /// <summary>
    /// Resets the build UI to the no-selection state and makes any meshes hidden by flashing
    /// visible again.
    /// </summary>
    public virtual void StopFlashingPiece()
    {
        TrackFlashingPanel.SetActive(false);
        TrackUnselectedPanel.SetActive(true);
        TrackObjectDelete.interactable = false;
        TrackObjectRotate.interactable = false;
        // Stopping by name only reaches a coroutine that was started with the string "FlashPiece".
        StopCoroutine("FlashPiece");
        // The renderers are only re-enabled when the array exists and its first entry is still
        // alive.
        if (FlashingMeshes != null && FlashingMeshes[0])
        {
            int i = 0;
            while (i < UnityScript.Lang.Extensions.get_length((System.Array)FlashingMeshes))
            {
                ((Renderer)FlashingMeshes[i]).enabled = true;
                i++;
            }
            FlashingMeshes = null;
        }
        FlashingHolder = null;
    }
    /// <summary>
    /// Commits or reverts the piece being dragged, depending on whether any placement warnings are
    /// active.
    /// </summary>
    public virtual void DropDraggingObject()
    {
        int i = -1;
        int _ = 0;
        // Looks up the dragged object's record. After the break, _ equals i, so the later _
        // indexing hits the same record.
        while (_ < BuildTrackCreatedObjects.Count)
        {
            if (BuildTrackCreatedObjects[_].Obj == DraggingObject)
            {
                i = _;
                break;
            }
            _ += 1;
        }
        // Warnings present means the drop is rejected: a newly spawned piece is destroyed, and an
        // existing one snaps back to its stored position, rotation and scale at the build depth.
        if (BuildTrackWarningObjects.Count > 0)
        {
            if (i == -1)
            {
                UnityEngine.Object.Destroy(DraggingObject);
            }
            else
            {
                DraggingObject.transform.position = new Vector3(BuildTrackCreatedObjects[_].Pos.x, BuildTrackCreatedObjects[_].Pos.y, DistanceForBuild);
                // Pieces are stored facing 180° about y, with only their z rotation varying.
                DraggingObject.transform.eulerAngles = new Vector3((float)0, (float)180, BuildTrackCreatedObjects[_].Rot);
                DraggingObject.transform.localScale = BuildTrackCreatedObjects[_].Scal;
            }
        }
        else
        {
            if (i == -1)
            {
                // A new piece is recorded with its z rotation truncated to a whole degree; updates
                // at 260 keep the fraction.
                BuildTrackCreatedObjects.Add(new BuildTrackObject(DraggingObject, new Vector2(DraggingObject.transform.position.x, DraggingObject.transform.position.y), (int)DraggingObject.transform.eulerAngles.z, DraggingObject.transform.localScale, DraggingObjectType, false));
            }
            else
            {
                BuildTrackCreatedObjects[_].Pos = new Vector2(DraggingObject.transform.position.x, DraggingObject.transform.position.y);
                BuildTrackCreatedObjects[_].Rot = DraggingObject.transform.eulerAngles.z;
                BuildTrackCreatedObjects[_].Scal = DraggingObject.transform.localScale;
            }
        }
        // Both the drag reference and the warning markers are cleared on every path.
        DraggingObject = null;
        RemoveAllBuildTrackWarningObjects();
    }
    /// <summary>
    /// Calls CrewTick once a second without end, until the coroutine is stopped or its object is
    /// disabled.
    /// </summary>
    public virtual System.Collections.IEnumerator Tick()
    {
        while (true)
        {
            CrewTick();
            yield return new UnityEngine.WaitForSeconds((float)1);
        }
    }
    /// <summary>
    /// Returns a 0–1 triangle wave with period 2π. For example, π/2 gives 1, π gives 0 and 3π/2
    /// gives 1.
    /// </summary>
    public virtual float TriangleWave(float x)
    {
        // Inputs below π/2 are shifted by 50, with negatives first made positive. This keeps the %
        // dividend non-negative, since C#'s % keeps the dividend's sign.
        if (! (x >= UnityEngine.Mathf.PI / 2))
            if (x >= 0 == false)
            {
                x = UnityEngine.Mathf.Abs(x) + 50;
            }
            else
            {
                x += 50;
            }
        return UnityEngine.Mathf.Abs(-1 + UnityEngine.Mathf.Abs(-2 + (2 * x / UnityEngine.Mathf.PI - 1) % 4));
    }
    /// <summary>
    /// Shows tutorial i at most once per save. It returns true if it was already seen; otherwise it
    /// marks it seen, saves, pops the localised text for 2 seconds and returns false.
    /// </summary>
    public virtual bool Tutorial(int i)
    {
        if (Saver.GetBoolean("Tut" + i.ToString()))
        {
            return true;
        }
        else
        {
            Saver.Set("Tut" + i.ToString(), true);
            Saver.Save();
            Menu.Popup(Loc.L("Tutorial" + i.ToString()), 2);
            return false;
        }
    }
    /// <summary>
    /// Rebuilds the 150-cloud backdrop, destroying any clouds left from a previous build first.
    /// </summary>
    public virtual void GenerateClouds()
    {
        if (Clouds != null)
        {
            int i = 0;
            while (i < UnityScript.Lang.Extensions.get_length((System.Array)Clouds))
            {
                if (Clouds[i])
                    UnityEngine.Object.Destroy(Clouds[i]);
                i++;
            }
        }
        Clouds = new UnityEngine.GameObject[150];
        // CloudHolder is reset to its parent's origin, so the camera-step offsets LateUpdate
        // applies start from zero again.
        CloudHolder.localPosition = Vector3.zero;
        int CloudIndex = 0;
        while (CloudIndex < UnityScript.Lang.Extensions.get_length((System.Array)Clouds))
        {
            Clouds[CloudIndex] = UnityEngine.Object.Instantiate(CloudPrefabs[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length((System.Array)CloudPrefabs))]);
            Clouds[CloudIndex].transform.SetParent(CloudHolder);
            // The integer Random.Range excludes its maximum, so local x and y fall in -500..499
            // around the track start and depth falls in 50..149.
            float NewX = TrackStartPos.x + UnityEngine.Random.Range(- 500, 500);
            Vector3 CloudPos = Clouds[CloudIndex].transform.localPosition;
            CloudPos.x = NewX;
            Clouds[CloudIndex].transform.localPosition = CloudPos;
            float NewY = TrackStartPos.y + UnityEngine.Random.Range(- 500, 500);
            CloudPos = Clouds[CloudIndex].transform.localPosition;
            CloudPos.y = NewY;
            Clouds[CloudIndex].transform.localPosition = CloudPos;
            int NewZ = UnityEngine.Random.Range(50, 150);
            CloudPos = Clouds[CloudIndex].transform.localPosition;
            CloudPos.z = NewZ;
            Clouds[CloudIndex].transform.localPosition = CloudPos;
            // Yaw is a whole degree from 0 to 359, and scale varies ±20% uniformly.
            Clouds[CloudIndex].transform.localEulerAngles = new Vector3((float)0, (float)UnityEngine.Random.Range(0, 360), (float)0);
            Clouds[CloudIndex].transform.localScale = Vector3.one * UnityEngine.Random.Range(0.8f, 1.2f);
            CloudIndex++;
        }
    }
    /// <summary>
    /// Formats seconds as M:SS.hh, where Milli holds hundredths. For example, 75.456 becomes
    /// 1:15.45.
    /// </summary>
    public virtual string SecondsToBreakdown(float Seconds)
    {
        int Minutes = (int)UnityEngine.Mathf.Floor(Seconds / 60);
        int Sec2 = (int)(UnityEngine.Mathf.Floor(Seconds % 60));
        int Milli = (int)UnityEngine.Mathf.Floor(Seconds % 1 * 100);
        string SecString = Sec2 < 10 ? "0" + Sec2.ToString() : Sec2.ToString();
        string MilliString = Milli < 10 ? "0" + Milli.ToString() : Milli.ToString();
        string Result = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Minutes.ToString(), ":"), SecString), "."), MilliString);
        return Result;
    }
    public virtual void ReturnToMain()
    {
        MainMenu.SetActive(true);
        TickerMenu.SetActive(true);
    }
    /// <summary>
    /// Shows the match board for a code after a one-second wait and decides whether the opponent
    /// wins. float.Parse throws if the code is not numeric.
    /// </summary>
    public virtual System.Collections.IEnumerator FakeFindMatch(string Code)
    {
        Menus.GameMode = -1;
        yield return new UnityEngine.WaitForSeconds((float)1);
        MultiBoard.Panel.SetActive(true);
        MultiBoard.Code.text = Loc.L("Code:") + " " + Code;
        MultiBoard.CodeNum = UnityEngine.Mathf.FloorToInt(float.Parse(Code)).ToString();
        MultiBoard.Name.text = MultiBoard.CodeNum;
        FakeOpponentWins = false;
        // The opponent wins outright if the negated best time plus one exceeds FakeOpponentTime.
        if (- (ActiveTrackBestTime + 1) > FakeOpponentTime)
        {
            FakeOpponentWins = true;
        }
        else
        {
            // Otherwise a roll of 0–999 must be at or below Percentage, and Percentage must be
            // under 50. Percentage is 144 divided by the fraction of the track time still
            // remaining since ActiveTrackMatched.
            int rand = UnityEngine.Random.Range(0, 1000);
            float Passedness = 1 - ((UnityEngine.Time.time - ActiveTrackMatched) / ActiveTrackLength);
            int Percentage = (int)(144 / Passedness);
            bool flag1 = false;
            if (Percentage < 10)
            {
                flag1 = true;
            }
            else
            {
                if (Percentage < 20)
                {
                    flag1 = true;
                }
                else
                {
                    if (Percentage < 30)
                    {
                        flag1 = true;
                    }
                    else
                    {
                        if (Percentage < 40)
                        {
                            flag1 = true;
                        }
                        else
                        {
                            if (Percentage < 50)
                            {
                                flag1 = true;
                            }
                        }
                    }

                }
            }
            if (rand <= Percentage && flag1 == true)
            {
                FakeOpponentWins = true;
            }
        }
    }
    /// <summary>
    /// Computes the race reward, shows record info and reports the result. The sequence spans about
    /// 0.5 to 3.5 seconds of waits.
    /// </summary>
    public virtual System.Collections.IEnumerator GameOver()
    {
        // Seeding with the truncated completion time makes any later Random calls repeatable for
        // the same time.
        Random.InitState((int)MyCompletionTime);
        bool DidBest = false;
        bool DidTop = false;
        CareerEarned = 0;
        WeeklyEarned = 0;
        // The base unit falls with track length and time, and integer truncation applies. For
        // example, length 5 and time 20 give 50000/10000 = 5.
        int TimeEarned = (int)(50000 / (ActiveTrackLength * 100 * MyCompletionTime));
        // A stored best of 0 for this difficulty counts as no record yet: it pays 14 units and
        // shows the gap text. Subt is picked by GameMode, not by Difficulty.
        if (ActiveTrackBestTimeHolder[Menus.Difficulty] == 0)
        {
            yield return new UnityEngine.WaitForSeconds((float)1.5f);
            CareerEarned += 14 * TimeEarned;
            WeeklyEarned += 14 * TimeEarned;
            float Subt = 0;
            if (Menus.GameMode == 0)
            {
                Subt = ActiveTrackBestTimeHolder[0] - MyCompletionTime;
            }
            else if (Menus.GameMode == 1)
            {
                Subt = ActiveTrackBestTimeHolder[1] - MyCompletionTime;
            }
            else
            {
                Subt = ActiveTrackBestTimeHolder[2] - MyCompletionTime;
            }
            NewRecordText.SetActive(true);
            NewRecordUpdateText.SetActive(true);
            NewRecordUpdateText.GetComponent<Text>().text = SecondsToBreakdown(- Subt);
            yield return new UnityEngine.WaitForSeconds((float)1.5f);
        }
        else
        {
            NewRecordText.SetActive(false);
            NewRecordUpdateText.SetActive(false);
        }
        UnityEngine.Debug.Log(ActiveTrackBestTime);
        UnityEngine.Debug.Log(MyCompletionTime);
        // Beating ActiveTrackBestTime pays 76 units, with career getting 7 extra, and shows a win
        // unless FakeOpponentWins.
        if (ActiveTrackBestTime > MyCompletionTime)
        {
            UnityEngine.Debug.Log("1");
            DidBest = true;
            CareerEarned += 76 * TimeEarned + 7;
            WeeklyEarned += 76 * TimeEarned;
            if (FakeOpponentWins)
            {
                UnityEngine.Debug.Log("2");
                MultiBoard.Wins.SetActive(false);
                MultiBoard.Loses.SetActive(true);
            }
            else
            {
                UnityEngine.Debug.Log("3");
                MultiBoard.Wins.SetActive(true);
                MultiBoard.Loses.SetActive(false);
            }
        }
        else
        {
            CareerEarned += 16 * TimeEarned;
            WeeklyEarned += 16 * TimeEarned;
            MultiBoard.Wins.SetActive(false);
            MultiBoard.Loses.SetActive(true);
        }
        DidTop = false;
        if (ActiveTrackBestTimeHolder[Menus.Difficulty] == null)
        {
            DidTop = true;
        }
        else
        {
            // Beating the stored time for the current difficulty discards the earlier sums and
            // pays 35 units plus 91 (plus 7 career) or 31. For example, with a unit of 5, beating
            // both gives career 637 and weekly 630.
            if (ActiveTrackBestTimeHolder[Menus.Difficulty] > MyCompletionTime)
            {
                DidTop = true;
            }
        }
        if (DidTop == true)
        {
            UnityEngine.Debug.Log("LB Record");
            CareerEarned = 0;
            WeeklyEarned = 0;
            CareerEarned += 35 * TimeEarned;
            WeeklyEarned += 35 * TimeEarned;
            if (DidBest)
            {
                CareerEarned += 91 * TimeEarned + 7;
                WeeklyEarned += 91 * TimeEarned;
            }
            else
            {
                CareerEarned += 31 * TimeEarned;
                WeeklyEarned += 31 * TimeEarned;
            }
        }
        // Career earnings are capped at the weekly figure, so the 630 above is what both report.
        CareerEarned = Mathf.Min(CareerEarned, WeeklyEarned);
        Text text4 = Score.GetComponent<Text>();
        text4.text = (+WeeklyEarned).ToString();
        UnityEngine.Debug.Log(WeeklyEarned);
        UnityEngine.Debug.Log(CareerEarned);
        yield return new UnityEngine.WaitForSeconds((float)0.5f);
        CrewReport(WeeklyEarned, CareerEarned, MyCompletionTimeInt);
    }
    /// <summary>
    /// Builds the result form from device, name, earnings, stored secret, track and time, and
    /// passes it to Menu's CrewAdvance handler through Unity's SendMessage.
    /// </summary>
    public virtual void CrewReport(int WeeklyEarned, int CareerEarned, int TimeInt)
    {
        WWWForm form = new WWWForm();
        form.AddField("DeviceID", Settings.DeviceID);
        form.AddField("PlayerName", Menus.NEscapeURL(Menus.PlayerName));
        form.AddField("Progress", WeeklyEarned.ToString());
        form.AddField("Progress2", CareerEarned.ToString());
        form.AddField("Secret", Saver.Get("Secret"));
        form.AddField("TrackID", ActiveTrackID.ToString());
        form.AddField("Time", TimeInt.ToString());
        int DD = WeeklyEarned + CareerEarned + 7;
        // The "scra" field is a nested Menus.Hash over fixed string pieces joined with the device
        // ID, track ID, time, escaped name, 3 × (weekly + career + 7) and the stored secret. It
        // must be built from exactly the same values as the fields above.
        form.AddField("scra", Menus.Hash(Menus.Hash("SALT_PLACEHOLDER_1" + Settings.DeviceID + "SALT_PLACEHOLDER_2" + ActiveTrackID.ToString() + "SALT_PLACEHOLDER_3" + TimeInt.ToString()) + "SALT_PLACEHOLDER_4" + Menus.Hash(Menus.NEscapeURL(Menus.PlayerName) + "SALT_PLACEHOLDER_5" + (3 * DD).ToString() + Saver.Get("Secret"))));
        Menu.SendMessage("CrewAdvance", form);
    }
    /// <summary>
    /// Sets every descendant of trans, but not trans itself, to layer 5, Unity's built-in UI layer,
    /// depth first.
    /// </summary>
    public virtual void ChangeLayersRecursively(UnityEngine.Transform trans)
    {
        foreach (Transform Child in trans)
        {
            Child.gameObject.layer = 5;
            ChangeLayersRecursively(Child);
        }
    }
    public virtual void ShowPlay()
    {
        MainMenu.SetActive(false);
        PlayMenu.SetActive(true);
        CheckPlayCode();
    }
    /// <summary>
    /// Filters the input through Menu.KeyboardLetNum and enables the play button only at exactly 8
    /// characters.
    /// </summary>
    public virtual void CheckPlayCode()
    {
        PlayCodeInput.text = Menu.KeyboardLetNum(PlayCodeInput.text);
        if (UnityScript.Lang.Extensions.get_length(PlayCodeInput.text) == 8)
        {
            PlayCode.interactable = true;
        }
        else
        {
            PlayCode.interactable = false;
        }
    }
    /// <summary>
    /// Builds character slot 0 with the saved appearance, moves it into the UI-layer preview with
    /// an idle animation, and opens the face editor on the saved drawing.
    /// </summary>
    public virtual void ShowDrawFace()
    {
        GenerateCharacter(0, Saver.GetInt("YourCharacter"), Saver.Get("flag_Draw"), Saver.GetInt("Shoes"));
        ChangeLayersRecursively(CharParams[0].Character.transform);
        CharParams[0].Anim.runtimeAnimatorController = IdleController;
        CharParams[0].Character.transform.SetParent(DrawPreviewRotatingObject);
        // nDraw receives the face's shared material, so edits show on the preview model.
        nDraw.DrawPreviewMaterial = ((Renderer)CharParams[0].Face.GetComponent(typeof(Renderer))).sharedMaterial;
        CharParams[0].Character.transform.localPosition = new Vector3(- 0.084f, 0.049f, - 0.892f);
        CharParams[0].Character.transform.localEulerAngles = new Vector3((float) -90, (float)90, (float)90);
        CharParams[0].Character.transform.localScale = Vector3.one * 0.735f;
        nDraw.LoadDraw(Saver.Get("flag_Draw"));
        // DrawCallbackFace runs when the editor finishes.
        nDraw.ShowDraw(DrawCallbackFace);
    }
    /// <summary>
    /// Saves the drawn face string, reopens the build menu and posts the face to the server's
    /// RacerReport script. The request starts when the WWW is constructed, and its reply is not
    /// read.
    /// </summary>
    public virtual void DrawCallbackFace()
    {
        print(nDraw.CurDrawString());
        Saver.Set("flag_Draw", nDraw.CurDrawString());
        Saver.Save();
        BuildMenu.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("DeviceID", Settings.DeviceID);
        form.AddField("PlayerName", Menus.NEscapeURL(Menus.PlayerName));
        form.AddField("FaceData", nDraw.CurDrawString());
        WWW Post = new WWW("https://evbebex.com/System/" + App.SystemName + "/RacerReport.php", form);
    }
    public virtual void ReportFace()
    {
    }
    public virtual void ReportHurdle()
    {
    }
    /// <summary>
    /// Serialises the slot's pieces as "type,x,y,rot,scale" joined by ";". Position is ×100, z
    /// rotation ×10 and scale x ×100, all rounded. For example, type 3 at (1.234, -0.5), rotated
    /// 90° with scale 1, becomes "3,123,-50,900,100". With no pieces, Result stays null.
    /// </summary>
    public virtual void SaveTrackData()
    {
        string Result = null;
        // An unnamed slot gets a default name built from the player name and the localised
        // "Course".
        if (Saver.Get("TrackName" + VisibleSlot.ToString()) == "")Saver.Set("TrackName" + VisibleSlot.ToString(), Menus.PlayerName + "s " + Loc.L("Course"));
        int _ = 0;
        while (_ < BuildTrackCreatedObjects.Count)
        {
            if (_ != 0)
                Result += ";";
            Result += BuildTrackCreatedObjects[_].Type + ",";
            Result += Mathf.Round(BuildTrackCreatedObjects[_].Pos.x * 100) + ",";
            Result += Mathf.Round(BuildTrackCreatedObjects[_].Pos.y * 100) + ",";
            // Rotation and scale are read from the live transform here, not from the stored
            // record.
            Result += Mathf.Round(BuildTrackCreatedObjects[_].Obj.transform.eulerAngles.z * 10) + ",";
            Result += Mathf.Round(BuildTrackCreatedObjects[_].Obj.transform.localScale.x * 100);
            _ += 1;
        }
        Saver.Set("TrackData" + VisibleSlot.ToString(), Result);
        Saver.Save();
    }
    /// <summary>
    /// Uploads the current slot, including its existing share code if there is one, and waits for a
    /// comma-separated reply.
    /// </summary>
    public virtual System.Collections.IEnumerator ReportTrack()
    {
        WWWForm form = new WWWForm();
        form.AddField("DeviceID", Settings.DeviceID);
        form.AddField("PlayerName", Menus.NEscapeURL(Menus.PlayerName));
        form.AddField("Song", Menus.NEscapeURL(Saver.Get("TrackName" + VisibleSlot.ToString())));
        form.AddField("TrackData", Saver.Get("TrackData" + VisibleSlot.ToString()));
        if (Saver.Get("TrackCode" + VisibleSlot.ToString()) != "")form.AddField("TrackCode", Saver.Get("TrackCode" + VisibleSlot.ToString()));
        form.AddField("Secret", Saver.Get("Secret"));
        WWW Post = new WWW("https://evbebex.com/System/" + App.SystemName + "/BuildReport.php", form);
        yield return Post;
        string Response = Post.text;
        Debug.Log(Response);
        string[] Params = UnityScript.Lang.UnityRuntimeServices.Split(Response, ',');
        // An "EXISTS" reply clears the slot's share code and cleared flag.
        if (Params[0] == "EXISTS")
        {
            Saver.Set("TrackCode" + VisibleSlot.ToString(), string.Empty);
            Saver.Set("TrackCleared" + VisibleSlot.ToString(), false);
            Saver.Save();
        }
        else
        {
            // Any other reply must carry at least 8 integer-parsable fields: limits, progress
            // values and the share code at index 7. Otherwise int.Parse or indexing throws.
            MaxBuild = int.Parse(Params[0]);
            MaxADV = int.Parse(Params[1]);
            MaxHTS = int.Parse(Params[2]);
            Prog = int.Parse(Params[3]);
            Prog2 = int.Parse(Params[4]);
            ProgVis = int.Parse(Params[5]);
            ProgVis2 = int.Parse(Params[6]);
            Saver.Set("TrackCode" + VisibleSlot.ToString(), Params[7]);
            Saver.Set("TrackCleared" + VisibleSlot.ToString(), false);
            Saver.Save();
        }
    }
    /// <summary>
    /// Stops the highlight before leaving build mode, then destroys every placed piece's
    /// GameObject.
    /// </summary>
    public virtual void ExitTrackBuild()
    {
        FinishIndicatorMenu.SetActive(false);
        StopFlashingPiece();
        IsBuilding = false;
        int i = 0;
        while (i < BuildTrackCreatedObjects.Count)
        {
            UnityEngine.Object.Destroy(BuildTrackCreatedObjects[i].Obj);
            i++;
        }
        TrackMenu.SetActive(false);
    }
    public virtual void CheckTrackReportInput()
    {
        TrackReportInput.text = Menu.KeyboardLetNumSpace(TrackReportInput.text);
    }
    /// <summary>
    /// Slot 0 is always open; other slots are open once "Slot"+i is true in the save. Open slots
    /// show their saved name and an upload icon if a code exists, while locked ones show
    /// SlotCosts[i] on the panel two levels above the cost text.
    /// </summary>
    public virtual void ShowSlots()
    {
        SlotsMenu.SetActive(true);
        SlotsInfoMenu.SetActive(false);
        BuildMenu.SetActive(false);
        int i = 0;
        while (i < UnityScript.Lang.Extensions.get_length((System.Array)SlotsNames))
        {
            SlotsNames[i].text = Loc.L("Course") + " " + (i + 1).ToString();
            SlotsUploadedIcons[i].SetActive(false);
            if (i == 0 || Saver.GetBoolean("Slot" + i.ToString()))
            {
                SlotsUnlockCosts[i].transform.parent.parent.gameObject.SetActive(false);
                if (Saver.Get("TrackName" + i.ToString()) != string.Empty)SlotsNames[i].text = Saver.Get("TrackName" + i.ToString());
                if (Saver.Get("TrackCode" + i.ToString()) != string.Empty) SlotsUploadedIcons[i].SetActive(true);
            }
            else
            {
                SlotsUnlockCosts[i].transform.parent.parent.gameObject.SetActive(true);
                SlotsUnlockCosts[i].text = SlotCosts[i].ToString();
            }
            i++;
        }
    }
    public virtual void ShowSlotsInfo()
    {
        SlotsInfoMenu.SetActive(true);
        SlotsInfoName.text = Saver.Get("TrackName" + VisibleSlot.ToString());
        // An uploaded slot becomes read-only: rename, upload and edit are disabled, though edit
        // stays enabled in debug builds, and the share code is shown.
        if (Saver.Get("TrackCode" + VisibleSlot.ToString()) != string.Empty)
        {
            if (!Debug.isDebugBuild) SlotsInfoEdit.interactable = false;
            SlotsInfoUpload.gameObject.SetActive(false);
            SlotsInfoShare.SetActive(true);
            SlotsInfoName.interactable = false;
            SlotsInfoCode.text = Loc.L("Share Code").ToUpper() + ": " + Saver.Get("TrackCode" + VisibleSlot.ToString());
            SlotsInfoEditName.gameObject.SetActive(false);
        }
        else
        {
            SlotsInfoEdit.interactable = true;
            SlotsInfoUpload.gameObject.SetActive(true);
            SlotsInfoShare.SetActive(false);
            SlotsInfoName.interactable = true;
            SlotsInfoCode.text = Loc.L("Share Code").ToUpper() + ": " + Loc.L("Not Yet Uploaded");
            SlotsInfoEditName.gameObject.SetActive(true);
        }
        if (Saver.GetBoolean("TrackCleared" + VisibleSlot.ToString())) SlotsInfoUploadApproved.SetActive(true);
        else SlotsInfoUploadApproved.SetActive(false);
    }
    /// <summary>
    /// Only a true argument wipes the slot's name, data, code and named flag, saves and redraws the
    /// slot list.
    /// </summary>
    public virtual void DeleteSlot(bool ShouldDelete)
    {
        if (ShouldDelete)
        {
            Saver.Set("TrackName" + VisibleSlot.ToString(), string.Empty);
            Saver.Set("TrackData" + VisibleSlot.ToString(), string.Empty);
            Saver.Set("TrackCode" + VisibleSlot.ToString(), string.Empty);
            Saver.Set("TrackNamed" + VisibleSlot.ToString(), false);
            Saver.Save();
            ShowSlots();
        }
    }
    /// <summary>
    /// Enters build mode. It creates fresh clouds, resets the camera to (0,0,-100) with the default
    /// orthographic size, and clears the two-finger history.
    /// </summary>
    public virtual void ShowBuildTrack(int Slot)
    {
        GenerateClouds();
        TrackMenu.SetActive(true);
        FinishIndicatorMenu.SetActive(true);
        StopCoroutine("CameraSway");
        TrackObjectsMenu.SetActive(false);
        IsBuilding = true;
        transform.position = new Vector3((float)0, (float)0, (float) -100);
        transform.eulerAngles = new Vector3((float)0, (float)0, (float)0);
        ((Camera)gameObject.GetComponent(typeof(Camera))).orthographicSize = BuildDefaultSize;
        TwoFingersLastFrame = new Vector2[2];
        TrackObjectDelete.interactable = false;
        TrackObjectRotate.interactable = false;
        TrackFlashingPanel.SetActive(false);
        TrackUnselectedPanel.SetActive(true);
        // Pieces are rebuilt from the serialised string SaveTrackData wrote for this slot.
        BuildTrackFromSave(Saver.Get("TrackData" + Slot.ToString()));
        Tutorial(1);
    }
    /// <summary>
    /// Remembers the chosen category, then waits until Menus.TouchCount is zero before opening the
    /// object menu.
    /// </summary>
    public virtual System.Collections.IEnumerator ShowTrackObjects(int Index)
    {
        Saver.Set("LastTrackCategory", Index);
        yield return new WaitUntil(() => Menus.TouchCount == 0);
        TrackObjectsMenu.SetActive(true);
        // Turning the end box off and on again re-runs its disable and enable handlers.
        TrackObjectEndBox.SetActive(false);
        TrackObjectEndBox.SetActive(true);
    }
    public virtual void RotateTrackObjects()
    {
    }
}
