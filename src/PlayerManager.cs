/*
 * Drives the player's hero in a tile-based isometric game: stats, movement, attacks, spells,
 * pickups, damage taken, level-ups and save files. The hero stays at the world origin. Walking
 * shifts the stage's board holder the other way, so a target's position is also its offset from
 * the hero and its magnitude is the distance. Each frame Update checks for death, recomputes max
 * life and mana, regenerates mana and advances two cooldown counters. It then either walks toward
 * Destination through Move and MoveToDest, or acts on Cible by attacking, picking up or
 * interacting. Activate queues a spell or toggles an attack, arrow or aura type, and Cast later
 * consumes the queued spell. AttackEnd and MagicEnd release the action lock and start the
 * cooldowns. Awake must find the five body-part animators before any call to Play.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
	#region Variables

	//
	// Paramètres
    //

	public float SpriteSpeed = 5f;
	/// <summary>
	/// Starting value only; Update overwrites it every frame with 200 + 10 × (vitality + inventory
	/// bonus).
	/// </summary>
	public float MaxLife = 270;
	public float MaxMana = 70;
	/// <summary>
	/// Compared with "Warrior", "Wizard" and "Archer" in Activate, Strike, AddExp and the range
	/// test; any other value makes Activate a no-op.
	/// </summary>
	public string Classe = string.Empty;

	//
	// Sprite
	//

	GameObject Shadow;
	/// <summary>
	/// Visual for the active aura; every aura toggle destroys the previous one first, so at most
	/// one exists.
	/// </summary>
	GameObject Aura;
	/// <summary>
	/// Current target. Type "Enemy" is cast to EnemyManager; the potion, gold, chest and item types
	/// are cast to Dropped; Blacksmith and Healer only get Action() called.
	/// </summary>
	Sprite Cible;
	/// <summary>
	/// 0 selects the SE animation set, 1 the NW set; idle and spell animations follow it.
	/// </summary>
	int Direction;
	/// <summary>
	/// Last state name without its aspect suffix, replayed by RePlay.
	/// </summary>
	string Played = "StopSE";
	bool Dead;

	//
	// Paramètres
	//

	float Life;
	float Mana;
	float Acceleration;
	/// <summary>
	/// Offset from the hero to the walk goal; Vector3.zero means standing still, and each step
	/// shrinks it by the distance moved.
	/// </summary>
	Vector3 Destination = Vector3.zero;
	string CurrentSpell = string.Empty;
	/// <summary>
	/// While true, Update does nothing but count ActionNb; the lock is released at 40 frames or
	/// earlier by AttackEnd/MagicEnd.
	/// </summary>
	bool Action;
	int ActionNb;
	Bounds Bounds;
	/// <summary>
	/// Latch so the next-level panel opens only once per arrival on the end tile.
	/// </summary>
	bool InPortal;
	/// <summary>
	/// Attack cooldown: 0 means ready, any positive value counts up each frame and wraps to 0 past
	/// the cadence; while dead it counts death frames instead.
	/// </summary>
	int Timer;
	/// <summary>
	/// Spell cooldown with the same scheme as Timer, started at 1 by MagicEnd and checked by Cast.
	/// </summary>
	int Magic;
	/// <summary>
	/// Hits left in a fast-attack combo, decremented by AttackEnd.
	/// </summary>
	int Fast;
	/// <summary>
	/// Freeze counter; a nonzero value blocks a new freeze and the Ice/Fire hit effects in Touched.
	/// </summary>
	int Ice;
	int Poison;
	/// <summary>
	/// 0 = no aura; 1 to 5 are the aura kinds Activate toggles and Load recreates visuals for.
	/// </summary>
	int AuraType;
	/// <summary>
	/// 0 = normal; 1 fast combo, 2 rush, 3 fire contact (Warrior), 4, 5, 6 ranged magic (Wizard).
	/// </summary>
	int AttackType;
	/// <summary>
	/// Archer arrow kind, 0 = plain, 1 to 5 special arrows that cost mana in Shoot.
	/// </summary>
	int FlecheType;
	int Level;
	int Strength;
	int Intelligence;
	int Dexterity;
	int Vitality;
	/// <summary>
	/// Cumulative total; StartLevel and NextLevel bound the span of the current level.
	/// </summary>
	int Experience;
	int NextLevel;
	int StartLevel;
	/// <summary>
	/// Base level of each of the eight aptitude slots; GetSpells adds inventory bonuses before use.
	/// </summary>
	List<int> Spells = new List<int>(new int[] { 0, 0, 0, 0, 0, 0, 0, 0 });
	int CaracPoints;
	int MagicPoints;
	Animator Chest;
	Animator Foots;
	Animator Head;
	Animator Left;
	Animator Right;
	/// <summary>
	/// Potion stocks; pickups and AddPotion* cap them at 15.
	/// </summary>
	int PotionMana = 2;
	int PotionLife = 2;
	int Gold;

	#endregion

	#region Mecas

    /// <summary>
    /// Resolves the five body-part Animators from children found by the path
    /// "&lt;name&gt;/&lt;part&gt;"; a missing child makes GetComponent throw, and Play needs all
    /// five.
    /// </summary>
    void Awake ()
	{
		//
		// Animators
		//

		Chest = GameObject.Find(name + "/Chest").GetComponent <Animator>();
		Foots = GameObject.Find(name + "/Foots").GetComponent <Animator>();
		Head = GameObject.Find(name + "/Head").GetComponent <Animator>();
		Right = GameObject.Find(name + "/Right").GetComponent <Animator>();
		Left = GameObject.Find(name + "/Left").GetComponent <Animator>();
	}

	// Use this for initialization
	void Start ()
	{
		//
		// Variables
		//

		Bounds = GetComponent <BoxCollider2D>().bounds;
		// The shadow is parented to the hero, so it follows the hero's scale flips.
		Object Circle = Resources.Load("Game/Shadow");
		Shadow = Instantiate(Circle, Vector3.zero, Quaternion.identity) as GameObject;
		Shadow.transform.SetParent(transform);

		//
		// Paramètres
		//

		Cible = null;
		Direction = 0;
		Play("StopSE");
		Timer = 0;
		Destination = Vector3.zero;
		Dead = false;
		Action = false;
		ActionNb = 0;
		RePlay();
	}

	/// <summary>
	/// Resets to a fresh level-1 character; slot 0 starts at 1 so the first aptitude passes
	/// Activate's zero-level check.
	/// </summary>
	public void Init()
	{
		Level = 1;
		Strength = 7;
		Intelligence = 7;
		Dexterity = 7;
		Vitality = 7;
		MaxLife = 270;
		MaxMana = 70;
		Experience = 0;
		// Replaces the list rather than editing it, so lists handed out earlier through Save are
		// not shared.
		Spells = new List<int>(new int[] { 1, 0, 0, 0, 0, 0, 0, 0 });
		Life = MaxLife;
		Mana = MaxMana;
		PotionLife = 2;
		PotionMana = 2;
		StartLevel = 0;
		NextLevel = 100;
	}

	// Update is called once per frame
	void Update ()
	{
		//
		// Gestion de la mort du hero
		//

		if (Dead) {
			// Death countdown: Timer was zeroed at death and rises each frame. At exactly 60 the
			// stage restarts, with a fade coroutine on boss stages and at once otherwise. Timer
			// keeps rising, so the restart fires only once.
			Play("Dead");
			Timer++;
			if (Timer == 60) {
				if (GlobalVars.Stage.IsBoss() == true) {
					StartCoroutine(RestartStage());
				} else {
					GlobalVars.Stage.RestartStage();
				}
			}
			return;
		}

		//
		// Check Bonus
		//

		MaxLife = 200 + 10 * (Vitality + GlobalVars.Inventory.GetBonusVit());
		MaxMana = 10 * (Intelligence + GlobalVars.Inventory.GetBonusInt());

		//
		// Measure when game paused
		//

		if (GlobalVars.Pause > 0) {
			return;
		}

		// Regeneration per frame is 0.001 per point of intelligence: 7 points add 0.007 a frame,
		// about 0.42 a second at 60 fps.
		Mana = Mathf.Min(MaxMana, Mana + 0.001f * (Intelligence + GlobalVars.Inventory.GetBonusInt()));

		// During an action nothing below runs: no cooldown counting, movement or retargeting.
		if (Action == true) {
			ActionNb++;
			if (ActionNb >= 40) {
				Action = false;
				ActionNb = 0;
				CurrentSpell = string.Empty;
			}
			return;
		}

		// Attack cadence is the inventory base, minus the speed bonus, minus one per five
		// dexterity, at least 1. Base 20, speed bonus 2 and dexterity 12 give 16: Timer runs 1, 2
		// … 17, then falls to 0 because 17 > 16.
		int Cadence = GlobalVars.Inventory.GetCadence();
		Cadence = Cadence - GlobalVars.Inventory.GetBonusSpeed() - (int)System.Math.Floor((Dexterity + GlobalVars.Inventory.GetBonusDex()) / 5f);
		Cadence = System.Math.Max(1, Cadence);
		if (Timer > 0) {
			Timer = (Timer > Cadence) ? 0 : (Timer + 1);
		}

		// Spell cadence is 15 minus one per five intelligence, at least 1; intelligence 12 gives
		// 13.
		Cadence = 15 - (int)System.Math.Floor((Intelligence + GlobalVars.Inventory.GetBonusInt()) / 5f);
		Cadence = System.Math.Max(1, Cadence);
		if (Magic > 0) {
			Magic = (Magic > Cadence) ? 0 : (Magic + 1);
		}

		//
		// Test for entering portal
		//

		if (GlobalVars.Stage.GetPortalBound().Contains(transform.position) == true) {
			// The portal bound is tested against the hero's position at the origin. Entering it
			// halts the hero, pauses for 10 and starts LeaveTown's fade.
			Play("StopSE");
			Destination = Vector3.zero;
			Acceleration = 0f;
			GlobalVars.Pause = 10;
			StartCoroutine(LeaveTown());
			return;
		}

		//
		// Check Cible
		//

		Transform Holder = GlobalVars.Stage.GetBoardHolder();
		// 100 is a placeholder distance; it is replaced whenever a target exists.
		float DestMagn = 100f;
		// Local list includes inventory bonuses and hides the field of the same name for the rest
		// of Update.
		List<int> Spells = GetSpells();
		// Converts the board holder's offset into isometric tile indices using steps of 1.28 on x
		// and 0.96 on y. Holder (-1.28, 0) gives tile (1, 1); holder (0, -0.96) gives (1, -1).
		int CasePosX = (int)Mathf.Round(-Holder.position.x / 1.28f - Holder.position.y / 0.96f);
		int CasePosY = (int)Mathf.Round( -Holder.position.x / 1.28f + Holder.position.y / 0.96f);
		Vector3 EndPos = GlobalVars.Stage.GetEndPos();
		// Reaching the end tile opens the next-level panel once; InPortal stays set until the hero
		// leaves that tile.
		if (CasePosX == EndPos.x && CasePosY == EndPos.y) {
			if (InPortal == false) {
				Play("StopSE");
				Destination = Vector3.zero;
				Acceleration = 0f;
				GlobalVars.Pause = 10;
				GlobalVars.GameUI.NextLvlPannel();
				InPortal = true;
				return;
			}
		} else {
			InPortal = false;
		}

		// During a fast combo with no enemy targeted, the spell target picker supplies the current
		// or nearest living enemy. It becomes the target only if it is closer than 1.5; otherwise
		// the combo ends.
		if (Fast > 0) {
			if (Cible == null || Cible.Type != "Enemy") {
				Cible = GetSpellCible();
				if (Cible != null && Cible.transform.position.magnitude < 1.5f) {
					Destination = Cible.transform.position;
				} else {
					Cible = null;
					Fast = 0;
				}
			} else if (Cible != null && Cible.Type != "Enemy") {
				Fast = 0;
			}
		}

		//
		// Move toward cible
		//

		if (Cible != null) {
			// Local cost of the current attack type, hiding the Mana field. Type 1 costs 4; type 4
			// with Spells[0]=2 costs max(6−1, 3)=5; type 6 with Spells[3]=1 costs 30; types 0, 2
			// and 3 cost 0 here.
			float Mana = 0f;
			if (AttackType == 1) {
				Mana = 4;
			} else if (AttackType == 4) {
				Mana = System.Math.Max((6f - 0.5f * Spells[0]), 3f);
			} else if (AttackType == 5) {
				Mana = System.Math.Max((8f - 0.5f * Spells[1]), 4f);
			} else if (AttackType == 6) {
				Mana = (24 + 6 * Spells[3]);
			}

			Destination = Cible.transform.position;
			// In range means closer than 0.5, or always for an Archer, or a ranged magic type (4
			// to 6) whose cost is affordable; anything else walks through Move.
			DestMagn = Destination.magnitude;
			//
			// In range
			//

			if (DestMagn < 0.5f || Classe == "Archer" || (AttackType > 3 && this.Mana >= Mana)) {
				//
				// Cible is alive
				//

				if (Cible.Type == "Enemy") {
					// A dead enemy clears the target and stops the hero instead of attacking.
					if (((EnemyManager)Cible).IsDead()) {
						Cible = null;
						Destination = Vector3.zero;
						return;
					}
					// Acts only when both cooldowns are ready. A target below the hero (y < 0)
					// uses the SE set, flipping x scale to face it; every other target falls to
					// the NW branch further down.
					if (Destination.y < 0f && Timer == 0 && Magic == 0) {
                        GlobalVars.GameUI.HideTuto(0);
						//
						// South-East Direction
						//
						if (Destination.x > 0f) {
							transform.localScale = new Vector3(1f, 1f);
						} else {
							transform.localScale = new Vector3(-1f, 1f);
						}
						Direction = 0;

						//
						// Looking for a spell
						//

						if (CurrentSpell != string.Empty) {
							// A spell queued by Activate goes first; its mana was already paid, so
							// only the lock and animation start here.
							Action = true;
							ActionNb = 0;
							if (CurrentSpell == "Healing") {
								GlobalVars.Stage.Magic.Play();
							}
							if (CurrentSpell == "Jump") {
								Play("JumpSE");
							} else {
								Play("MagicSE");
							}

						//
						// Check for MagicBall
						//

						} else if (AttackType > 3 && this.Mana >= Mana) {
							// Ranged magic pays its cost, locks the hero and spawns the cast
							// effects at the hero's origin.
							this.Mana = this.Mana - Mana;
							Action = true;
							ActionNb = 0;
							GlobalVars.Stage.Fireball.Play();
							if (AttackType == 4 || AttackType == 6) {
								Instantiate(Resources.Load("Effect/Fire-Top"), new Vector3(0f, 0f), Quaternion.identity);
								Instantiate(Resources.Load("Effect/Fire-Bottom"), new Vector3(0f, 0f), Quaternion.identity);
							} else if (AttackType == 5) {
								Instantiate(Resources.Load("Effect/IceMagic"), new Vector3(transform.localScale.x * 0.15f, 0.25f), Quaternion.identity);
							}
							Play("MagicSE");

						//
						// Check for FastAttack
						//

						} else if (AttackType == 1 && Fast == 0 && this.Mana >= Mana) {
							// Starting a combo costs 4 mana and sets Fast to Spells[4]+1, capped
							// at 5; Spells[4]=2 gives three hits. Later hits of the combo play the
							// animation without paying again.
							this.Mana = this.Mana - Mana;
							Fast = System.Math.Min((Spells[4] + 1), 5);
							Play("FastAttackSE");
						} else if (AttackType == 1 && Fast > 0) {
							Play("FastAttackSE");

						//
						// Normal Attack
						//

						} else {
							// Arrow type 5 adds a light effect on a normal attack, offset to the
							// side the hero faces.
							if (FlecheType == 5) {
								Instantiate(Resources.Load("Effect/Light"), new Vector3(transform.localScale.x * 0.3f, 0.3f), Quaternion.identity);
							}
							Play("AttackSE");
						}

					//
					// South-West Direction
					//
					} else if (Timer == 0 && Magic == 0) {
                        // NW mirror of the SE branch: the same priority of spell, ranged magic,
                        // combo and normal attack, with opposite scale signs and NW animations.
                        GlobalVars.GameUI.HideTuto(0);
						if (Destination.x > 0f) {
							transform.localScale = new Vector3(-1f, 1f);
						} else {
							transform.localScale = new Vector3(1f, 1f);
						}
						Direction = 1;

						//
						// Looking for a spell
						//

						if (CurrentSpell != string.Empty) {
							Action = true;
							ActionNb = 0;
							if (CurrentSpell == "Healing") {
								GlobalVars.Stage.Magic.Play();
							}
							if (CurrentSpell == "Jump") {
								Play("JumpNW");
							} else {
								Play("MagicNW");
							}

						//
						// Check for MagicBall
						//

						} else if (AttackType > 3 && this.Mana >= Mana) {
							this.Mana = this.Mana - Mana;
							Action = true;
							ActionNb = 0;
							GlobalVars.Stage.Fireball.Play();
							if (AttackType == 4 || AttackType == 6) {
								Instantiate(Resources.Load("Effect/Fire-Top"), new Vector3(0f, 0f), Quaternion.identity);
								Instantiate(Resources.Load("Effect/Fire-Bottom"), new Vector3(0f, 0f), Quaternion.identity);
							} else if (AttackType == 5) {
								Instantiate(Resources.Load("Effect/IceMagic"), new Vector3(-transform.localScale.x * 0.15f, 0.25f), Quaternion.identity);
							}
							Play("MagicNW");

						//
						// Check for FastAttack
						//

						} else if (AttackType == 1 && Fast == 0 && this.Mana >= Mana) {
							this.Mana = this.Mana - Mana;
							Fast = System.Math.Min((Spells[4] + 1), 5);
							Play("FastAttackNW");
						} else if (AttackType == 1 && Fast > 0) {
							Play("FastAttackNW");

						//
						// Normal Attack
						//

						} else {
							if (FlecheType == 5) {
								Instantiate(Resources.Load("Effect/Light"), new Vector3(-transform.localScale.x * 0.3f, 0.3f), Quaternion.identity);
							}
							Play("AttackNW");
						}
					}

				//
				// Cible is potion
				//

				} else {
					// Pickup or interaction happens within 0.3, and only for a non-empty Type;
					// farther away the hero keeps walking.
					if (DestMagn < 0.3f && Cible.Type != string.Empty) {
						//
						// Sépare en fonction du type
						//

						if (Cible.Type == "PotionLife") {
							// Each potion branch caps the stock at 15, marks the drop off the
							// floor, removes it from the stage's dropped list and destroys it at
							// once.
							PotionLife = System.Math.Min(15, (PotionLife + 1));
							((Dropped)Cible).SetFloor(false);
							List<Dropped> DroppedList = GlobalVars.Stage.GetDroppedList();
							for (int Cpt = 0; Cpt < DroppedList.Count; Cpt++) {
								if (DroppedList[Cpt] == Cible) {
									DroppedList.RemoveAt(Cpt);
									DestroyImmediate(Cible.gameObject);
									break;
								}
							}
						} else if (Cible.Type == "PotionMana") {
							PotionMana = System.Math.Min(15, (PotionMana + 1));
							((Dropped)Cible).SetFloor(false);
							List<Dropped> DroppedList = GlobalVars.Stage.GetDroppedList();
							for (int Cpt = 0; Cpt < DroppedList.Count; Cpt++) {
								if (DroppedList[Cpt] == Cible) {
									DroppedList.RemoveAt(Cpt);
									DestroyImmediate(Cible.gameObject);
									break;
								}
							}
						} else if (Cible.Type == "PotionCarac") {
							CaracPoints++;
							((Dropped)Cible).SetFloor(false);
							List<Dropped> DroppedList = GlobalVars.Stage.GetDroppedList();
							for (int Cpt = 0; Cpt < DroppedList.Count; Cpt++) {
								if (DroppedList[Cpt] == Cible) {
									DroppedList.RemoveAt(Cpt);
									DestroyImmediate(Cible.gameObject);
									break;
								}
							}
						} else if (Cible.Type == "PotionMagic") {
							MagicPoints++;
							((Dropped)Cible).SetFloor(false);
							List<Dropped> DroppedList = GlobalVars.Stage.GetDroppedList();
							for (int Cpt = 0; Cpt < DroppedList.Count; Cpt++) {
								if (DroppedList[Cpt] == Cible) {
									DroppedList.RemoveAt(Cpt);
									DestroyImmediate(Cible.gameObject);
									break;
								}
							}
						} else if (Cible.Type == "Gold") {
							// Gold per pickup is 10 × stage plus a random 1 to 9 (integer Range
							// excludes 10), so stage 3 gives 31 to 39. The lifetime total draws
							// its own random value.
							Gold = Gold + 10 * GlobalVars.CurrentStage + Random.Range(1, 10);
							GlobalVars.TotalGold = GlobalVars.TotalGold + 10 * GlobalVars.CurrentStage + Random.Range(1, 10);
							if (Gold >= 999999) {
								GlobalVars.Stage.UnlockAchievement("Millionaire");
							}
							List<Dropped> DroppedList = GlobalVars.Stage.GetDroppedList();
							for (int Cpt = 0; Cpt < DroppedList.Count; Cpt++) {
								if (DroppedList[Cpt] == Cible) {
									DroppedList.RemoveAt(Cpt);
									DestroyImmediate(Cible.gameObject);
									break;
								}
							}
						} else if (Cible.Type == "Blacksmith" || Cible.Type == "Healer") {
							// Blacksmith and Healer stop the hero facing the current direction and
							// hand control to the object's Action.
							if (Direction == 0) {
								Play("StopSE");
							} else {
								Play("StopNW");
							}
							Cible.Action();

						} else if (Cible.Type == "Chest") {
							// Chest counters rise before Action runs, every time the hero reaches
							// a chest.
							GlobalVars.Chests++;
							GlobalVars.TotalChests++;
							if (Direction == 0) {
								Play("StopSE");
							} else {
								Play("StopNW");
							}
							Cible.Action();
						} else {
							// Any other type is treated as an item and handed to the inventory; at
							// 100 lifetime items the Collector achievement unlocks.
							GlobalVars.Stage.HideTuto();
                            GlobalVars.GameUI.ShowTuto(4);
							GlobalVars.Inventory.PickUp((Dropped)Cible);
							GlobalVars.Objects++;
							GlobalVars.TotalObjects++;
							if (GlobalVars.TotalObjects >= 100) {
								GlobalVars.Stage.UnlockAchievement("Collector");
							}
						}

						// Every interaction clears the target and stops the hero, so a new click
						// is needed to act again.
						Cible = null;
						Destination = Vector3.zero;
					} else {
						Move();
					}
				}

			//
			// Not in range
			//

			} else {
				Move();
			}

		//
		// No target
		//

		} else {
			// With no target, a queued spell is cast in place once the spell cooldown is ready;
			// otherwise the hero keeps walking or idles.
			if (CurrentSpell != string.Empty && Magic == 0) {
				Action = true;
				ActionNb = 0;
				if (CurrentSpell == "Healing") {
					GlobalVars.Stage.Magic.Play();
				}
				if (CurrentSpell == "Jump") {
					if (Direction == 0) {
						Play("JumpSE");
					} else {
						Play("JumpNW");
					}
				} else {
					if (Direction == 0) {
						Play("MagicSE");
					} else {
						Play("MagicNW");
					}
				}
			} else {
				Move();
			}
		}
	}

	/// <summary>
	/// Returns true only when the click selected a target. A ground click sets Destination to the
	/// world point and returns false, as do death, pause, an action or standing in the portal.
	/// </summary>
	public bool ManageClick()
	{
		if (Dead) {
			return false;
		}

		//
		// Gestion du droit au clic
		//
		if (GlobalVars.Pause > 0) {
			return false;
		}	
		if (Action == true) {
			return false;
		}
		if (GlobalVars.Stage.GetPortalBound().Contains(transform.position) == true) {
			return false;
		}

		//
		// Gestion du clic
		//

		Transform Holder = GlobalVars.Stage.GetBoardHolder();	
		int CasePosX = (int)Mathf.Round(-Holder.position.x / 1.28f - Holder.position.y / 0.96f);
		int CasePosY = (int)Mathf.Round( -Holder.position.x / 1.28f + Holder.position.y / 0.96f);
		Vector3 Pos;
		Vector3 Posit = Input.mousePosition;
		// Depth 10 from the camera puts the click on the game plane; because the hero is at the
		// origin, the world point is already the offset to walk.
		Pos = Camera.main.ScreenToWorldPoint(new Vector3(Posit.x, Posit.y, 10));
		Cible = GlobalVars.Stage.GetCible();
		if (Cible == null) {
			Destination = Pos;
			return false;
		}
        GlobalVars.GameUI.HideTuto(0);
		Destination = Cible.transform.position;
		return true;
	}
	
	/// <summary>
	/// Walks one step toward Destination. If the straight step is blocked, it slides along one of
	/// the two isometric axes. It then picks the facing and the running or idle animation from what
	/// remains of Destination.
	/// </summary>
	void Move()
	{
		bool bDir = true;
		if (MoveToDest(Destination) == false) {
			//
			// Si la destination est injoignable
			//

			if (GlobalVars.Stage.GetMapValue(Destination) == 0) {
				// An unwalkable destination tile cancels the walk; the projections below then have
				// zero length and fail.
				Destination = Vector3.zero;
				Acceleration = 0f;
			}

			// Splits Destination onto the two diagonal grid axes. (1.28, 0) gives Proj1 = (0.64,
			// −0.48) and Proj2 = (0.64, 0.48), one tile step along each diagonal.
			Vector3 Proj1 = Projection(Destination, new Vector3(0.64f, -0.48f), new Vector3(0.64f, 0.48f));
			Vector3 Proj2 = Projection(Destination, new Vector3(0.64f, 0.48f), new Vector3(0.64f, -0.48f));
			bDir = MoveToDest(Proj1);
			// The || short-circuits, so the second axis is tried only if the first is blocked; if
			// both fail the walk stops.
			bDir = bDir || MoveToDest(Proj2);
			if (bDir == false) {
				Destination = Vector3.zero;
				Acceleration = 0f;
			}
		}

		// Up means NW running, flipped when the goal is to the right; down means SE, flipped when
		// it is to the left; purely horizontal uses SE; zero keeps the idle animation of the last
		// Direction.
		if (Destination.y > 0) {
			if (Destination.x > 0) {
				transform.localScale = new Vector3(-1f, 1f);
			} else {
				transform.localScale = new Vector3(1f, 1f);
			}
			Play("RunningNW");
			Direction = 1;
		} else if (Destination.y < 0) {
			if (Destination.x < 0) {
				transform.localScale = new Vector3(-1f, 1f);
			} else {
				transform.localScale = new Vector3(1f, 1f);
			}
			Play("RunningSE");
			Direction = 0;
		} else {
			if (Destination.x < 0) {
				transform.localScale = new Vector3(-1f, 1f);
				Play("RunningSE");
				Direction = 0;
			} else if (Destination.x > 0) {
				transform.localScale = new Vector3(1f, 1f);
				Play("RunningSE");
				Direction = 0;
			} else if (Direction == 0) {
				Play("StopSE");
			} else {
				Play("StopNW");
			}
		}
	}
	
	/// <summary>
	/// Attempts one step toward Dest and returns false when Dest is near zero or the step lands on
	/// a map value of 0. A successful step moves the board holder, not the hero, and shortens
	/// Destination by the same amount.
	/// </summary>
	bool MoveToDest(Vector3 Dest)
	{
		Transform Holder = GlobalVars.Stage.GetBoardHolder();
		bool Moved = true;
		// Rounding to 5 decimals makes a leftover below about 0.000005 count as arrived.
		float Norm = (float)System.Math.Round(Dest.magnitude, 5);
		if (Norm != 0) {
			// Full-speed step length is SpriteSpeed/100; with the default 5 that is 0.05 units per
			// frame.
			Vector3 Movement = Dest * SpriteSpeed / (100f * Norm);
			// Acceleration rises 0.1 per call up to 1, so the first step is a tenth of full speed;
			// it rises even when the step is then blocked.
			Acceleration = Mathf.Min(1f, Acceleration + 0.1f);
			// A Warrior rush (type 2) toward an enemy with at least 9 mana moves at triple speed,
			// ignoring acceleration (0.15 per frame by default).
			if (Cible != null && Cible.Type == "Enemy" && AttackType == 2 && Mana >= 9) {
				Movement = Movement * 3;
			} else {
				Movement = Movement * Acceleration;
			}
			// Each axis is clamped to the remaining distance so the step never overshoots the
			// goal.
			float SideX = Mathf.Abs(Dest.x);
			if (SideX < Mathf.Abs (Movement.x)) {
				Movement.x = Dest.x;
			}
			float SideY = Mathf.Abs(Dest.y);
			if (SideY < Mathf.Abs (Movement.y)) {
				Movement.y = Dest.y;
			}
			
			if (GlobalVars.Stage.GetMapValue(Movement) != 0) {
				// The board moves opposite to the step, which keeps the hero at the origin.
				Holder.position -= Movement;
				Destination -= Movement;
				if (Destination.x == 0f && Destination.y == 0f) {
					Acceleration = 0f;
				}

				// A rush that comes within 0.5 of its enemy pays 9 mana and strikes with special
				// 7.
				if (Cible != null && Cible.Type == "Enemy" && AttackType == 2 && Mana >= 9) {
					if (Cible.transform.position.magnitude < 0.5) {
						Mana = Mana - 9;
						Strike(7);
					}
				}
			} else {
				Moved = false;
			}	
		} else {
			Moved = false;
		}
		return Moved;
	}


	
	/// <summary>
	/// Plays State on all five parts, each suffixed with its equipment aspect + 1 ("AttackSE" with
	/// aspect 1 becomes "AttackSE2"). "Fast" is stripped and plays at speed 3; attack and running
	/// states play at 1.5; others at 1.
	/// </summary>
	void Play(string State)
	{
		float AnimSpeed = 1f;
		if (State.Contains("Fast") == true) {
			AnimSpeed = 3f;
			State = State.Replace("Fast", string.Empty);
		} else if (State.Contains("Attack") == true) {
			AnimSpeed = 1.5f;
		} else if (State.Contains("Running") == true) {
			AnimSpeed = 1.5f;
		}

		int Aspect = 0;

		//
		// Animators
		//

		Aspect = GlobalVars.Inventory.GetAspect("Chest") + 1;
		Chest.Play(State + Aspect);
		Aspect = GlobalVars.Inventory.GetAspect("Foots") + 1;
		Foots.Play(State + Aspect);
		Aspect = GlobalVars.Inventory.GetAspect("Head") + 1;
		Head.Play(State + Aspect);
		Aspect = GlobalVars.Inventory.GetAspect("Right") + 1;
		Right.Play(State + Aspect);
		Aspect = GlobalVars.Inventory.GetAspect("Left") + 1;
		Left.Play(State + Aspect);

		Chest.speed = AnimSpeed;
		Foots.speed = AnimSpeed;
		Head.speed = AnimSpeed;
		Right.speed = AnimSpeed;
		Left.speed = AnimSpeed;
		// Stores the stripped name, so RePlay replays "AttackSE" rather than "FastAttackSE".
		Played = State;
	}

	/// <summary>
	/// Intersects the line through the origin along Normal with the line through Vector along
	/// Direction; both slopes divide by their x, which must be nonzero.
	/// </summary>
	Vector3 Projection(Vector3 Vector, Vector3 Normal, Vector3 Direction)
	{
		Vector3 Projection = Vector3.zero;
		float a =  Normal.y / Normal.x;
		float b = 0f;
		float c = Direction.y / Direction.x;
		float d = Vector.y - c * Vector.x;
		// With b = 0, x = d / (a − c); a and c must differ or the result is infinite.
		Projection.x = (d - b) / (a - c);	
		Projection.y = a * Projection.x + b;
		
		return Projection;
	}

	/// <summary>
	/// Experience per kill is floor(10 / (gap + 1)) when the hero's level is not below the enemy's;
	/// one level above gives 5, two above gives 3. An enemy three levels higher gives 10 + 15 = 25.
	/// </summary>
	public void AddExp(int EnemyLvl, bool Double = false)
	{
		if (Dead) {
			return;
		}
		int Pop = 0;
		if (Level >= EnemyLvl) {
			Pop = (int)System.Math.Floor(10f / (Level - EnemyLvl + 1));
		} else {
			Pop = 10 + 5 * (EnemyLvl - Level);
		}
		// Doubling applies before the inventory bonus is added, so the bonus is never doubled.
		Pop = Double ? 2 * Pop : Pop;
		Experience = Experience + Pop + GlobalVars.Inventory.GetBonusExp();
		GlobalVars.ExpMax = System.Math.Max(GlobalVars.ExpMax, Experience);
		GlobalVars.Experience = Experience;
		// Only one level is gained per call, even if the experience passes several thresholds.
		if (Experience >= NextLevel) {
			//
			// Calcul du nouveau niveaux
			//

			StartLevel = NextLevel;
			// The gap between thresholds grows by 100 per level: 100, then 200, then 400, then 700.
			NextLevel = StartLevel + 100 * Level;
			// NextLevel was computed from the level before this increment; from the initial 100
			// the thresholds run 100, 200, 400, 700, 1100.
			Level++;
			GlobalVars.SpriteLvlMax = System.Math.Max(GlobalVars.SpriteLvlMax, Level);
			if (Level >= 10) {
				GlobalVars.Stage.UnlockAchievement("Experienced");
			}
			if (Level >= 30) {
				GlobalVars.Stage.UnlockAchievement("Veteran");
			}
            GlobalVars.GameUI.ShowTuto(3);
			// Every level gives +2 vitality and +1 to the other stats; the class adds 5 more to
			// its main stat.
			Vitality = Vitality + 2;
			Strength = Strength + 1;
			Dexterity = Dexterity + 1;
			Intelligence = Intelligence + 1;
			if (Classe == "Wizard") {
				Intelligence = Intelligence + 5;
			} else if (Classe == "Warrior") {
				Strength = Strength + 5;
			} else if (Classe == "Archer") {
				Dexterity = Dexterity + 5;
			}
			// Max values are refreshed here so the refill below uses the new caps.
			MaxLife = 200 + 10 * (Vitality + GlobalVars.Inventory.GetBonusVit());
			MaxMana = 10 * (Intelligence + GlobalVars.Inventory.GetBonusInt());
			CaracPoints = CaracPoints + 5;
			MagicPoints = MagicPoints + 1;
			GlobalVars.Inventory.UpdateHerosObject();
			// A level-up fully restores life and mana.
			Life = MaxLife;
			Mana = MaxMana;
			GlobalVars.Stage.LevelUp.Play();
			Object Circle = Resources.Load("Effect/LevelUp");
			GameObject LevelEffect = Instantiate(Circle, Vector3.zero, Quaternion.identity) as GameObject;
			LevelEffect.transform.SetParent(transform);
		}
	}

	/// <summary>
	/// Damage is strength/15 plus the inventory's weapon damage; strength 15 with weapon damage 4
	/// gives 5.
	/// </summary>
	public float CalculDegats()
	{
		float Dmg = 0f;
		float Moy = 0f;
		float Str = 0f;

		//
		// Récupere les dégats d'armes
		//

		Dmg = GlobalVars.Inventory.Degats();

		//
		// Détermine les dégats de l'attaque en fonction de la force
		//

		Str = Strength + GlobalVars.Inventory.GetBonusStr();
		Moy = (Str/15f + Dmg);

		return Moy;
	}

	/// <summary>
	/// Swaps a part's controller only when its name differs from "&lt;Part&gt;&lt;aspect+1&gt;".
	/// New ones load from Animation/&lt;class&gt;/, with the class read from GlobalVars.Classe
	/// rather than the Classe field.
	/// </summary>
	public void UpdateAnimators()
	{
		int Aspect = 0;
		RuntimeAnimatorController Animator;
		string NameAnim = string.Empty;

		NameAnim = Chest.runtimeAnimatorController.name;
		Aspect = GlobalVars.Inventory.GetAspect("Chest") + 1;
		if (NameAnim != "Chest" + Aspect) {
			Animator = (RuntimeAnimatorController)Resources.Load("Animation/" + GlobalVars.Classe + "/Chest" + Aspect);
			Chest.runtimeAnimatorController = Animator;
		}

		NameAnim = Foots.runtimeAnimatorController.name;
		Aspect = GlobalVars.Inventory.GetAspect("Foots") + 1;
		if (NameAnim != "Foots" + Aspect) {
			Animator = (RuntimeAnimatorController)Resources.Load("Animation/" + GlobalVars.Classe + "/Foots" + Aspect);
			Foots.runtimeAnimatorController = Animator;
		}

		NameAnim = Head.runtimeAnimatorController.name;
		Aspect = GlobalVars.Inventory.GetAspect("Head") + 1;
		if (NameAnim != "Head" + Aspect) {
			Animator = (RuntimeAnimatorController)Resources.Load("Animation/" + GlobalVars.Classe + "/Head" + Aspect);
			Head.runtimeAnimatorController = Animator;
		}

		NameAnim = Right.runtimeAnimatorController.name;
		Aspect = GlobalVars.Inventory.GetAspect("Right") + 1;
		if (NameAnim != "Right" + Aspect) {
			Animator = (RuntimeAnimatorController)Resources.Load("Animation/" + GlobalVars.Classe + "/Right" + Aspect);
			Right.runtimeAnimatorController = Animator;
		}

		NameAnim = Left.runtimeAnimatorController.name;
		Aspect = GlobalVars.Inventory.GetAspect("Left") + 1;
		if (NameAnim != "Left" + Aspect) {
			Animator = (RuntimeAnimatorController)Resources.Load("Animation/" + GlobalVars.Classe + "/Left" + Aspect);
			Left.runtimeAnimatorController = Animator;
		}
	}

	/// <summary>
	/// Applies damage, then either kills the hero or starts a freeze if none is active. The base
	/// length is 24 plus how many levels the attacker is above the hero, so attacker 5 against hero
	/// 3 gives 26, then it is scaled by ice resistance.
	/// </summary>
	public void Freeze(float Degats, int level)
	{
		if (GlobalVars.Pause > 0) {
			return;
		}
		if (Dead) {
			return;
		}

		// Life never goes below 0, which makes the equality test below the death check.
		Life = System.Math.Max(0, Life - Degats);
		if (Life == 0) {
			Play("Dead");
			Dead = true;
			Action = false;
			ActionNb = 0;
			Timer = 0;
			GlobalVars.Dead++;
			GlobalVars.TotalDead++;
		} else if (this.Ice == 0) {
			Ice = 24 + System.Math.Max(level - Level, 0);
			float Coef = (1 - GlobalVars.Inventory.GetBonusIce() / 100);
			Ice = (int)System.Math.Floor(Ice * Coef);
		}
	}

	/// <summary>
	/// Refills life and mana and clears target, movement, action and death, without touching stats
	/// or inventory.
	/// </summary>
	public void Restart()
	{
		Life = MaxLife;
		Mana = MaxMana;
		Cible = null;
		Direction = 0;
		Play("StopSE");
		Timer = 0;
		Destination = Vector3.zero;
		Action = false;
		ActionNb = 0;
		Dead = false;
	}

	public void SetCible(EnemyManager TheCible)
	{
		Cible = TheCible;
	}

	public Sprite GetCible()
	{
		return Cible;
	}

	public void DrinkMana()
	{
		if (PotionMana > 0 && Mana < MaxMana) {
			// Restores half of max mana, capped at max; it is only drunk when mana is below max,
			// so no potion is used at full mana.
			float RestoredMana = 0.5f * MaxMana;
			PotionMana--;
			Mana = System.Math.Min(Mana + RestoredMana, MaxMana);
		}
	}
	
	public void DrinkLife()
	{
		if (PotionLife > 0 && Life < MaxLife) {
			// Restores a quarter of max life: 67.5 of 270.
			float RestoredLife = 0.25f * MaxLife;
			PotionLife--;
			Life = System.Math.Min(Life + RestoredLife, MaxLife);
		}
	}

	public bool IsDead()
	{
		return Dead;
	}

	/// <summary>
	/// Reapplies the last state to all parts, for use after the equipment aspects change.
	/// </summary>
	public void RePlay()
	{
		int Aspect = 0;
		Aspect = GlobalVars.Inventory.GetAspect("Chest") + 1;
		Chest.Play(Played + Aspect);
		Aspect = GlobalVars.Inventory.GetAspect("Foots") + 1;
		Foots.Play(Played + Aspect);
		Aspect = GlobalVars.Inventory.GetAspect("Head") + 1;
		Head.Play(Played + Aspect);
		Aspect = GlobalVars.Inventory.GetAspect("Right") + 1;
		Right.Play(Played + Aspect);
		Aspect = GlobalVars.Inventory.GetAspect("Left") + 1;
		Left.Play(Played + Aspect);
	}

	/// <summary>
	/// Ends one hit: the combo count drops. When it reaches 0, Timer is set to 1 to start the
	/// attack cooldown; during a combo Timer stays 0 so the next hit can follow at once.
	/// </summary>
	public void AttackEnd()
	{
		Fast = System.Math.Max(0, Fast - 1);
		if (Fast == 0) {
			Timer = 1;
		}
		Action = false;
		ActionNb = 0;
		if (Direction == 0) {
			Play("StopSE");
		} else {
			Play("StopNW");
		}
	}

	/// <summary>
	/// Setting Magic to 1 starts the spell cooldown that Update advances.
	/// </summary>
	public void MagicEnd()
	{
		Magic = 1;
		Action = false;
		ActionNb = 0;
		if (Direction == 0) {
			Play("StopSE");
		} else {
			Play("StopNW");
		}
	}

	/// <summary>
	/// Same formula as CalculDegats, using the inventory's minimum weapon damage plus its attack
	/// bonus.
	/// </summary>
	public float GetDegatsMin()
	{
		float Dmg = 0f;
		float Moy = 0f;
		float Str = 0f;

		//
		// Récupere les dégats d'armes
		//

		Dmg = GlobalVars.Inventory.GetDegatMin() + GlobalVars.Inventory.GetBonusAtt();

		//
		// Détermine les dégats de l'attaque en fonction de la force
		//

		Str = Strength + GlobalVars.Inventory.GetBonusStr();
		Moy = (Str/15f + Dmg);

		return Moy;
	}

	/// <summary>
	/// Same formula with the maximum weapon damage plus the attack bonus.
	/// </summary>
	public float GetDegatsMax()
	{
		float Dmg = 0f;
		float Moy = 0f;
		float Str = 0f;

		//
		// Récupere les dégats d'armes
		//

		Dmg = GlobalVars.Inventory.GetDegatMax() + GlobalVars.Inventory.GetBonusAtt();

		//
		// Détermine les dégats de l'attaque en fonction de la force
		//

		Str = Strength + GlobalVars.Inventory.GetBonusStr();
		Moy = (Str/15f + Dmg);

		return Moy;
	}

	public void AddStrength()
	{
		Strength++;
		CaracPoints--;
	}
	public void AddIntelligence()
	{
		// Keeps the mana fraction. Half of 70 with intelligence 7 → 8 gives max 80 (no bonus) and
		// mana 40.
		float Ratio = Mana / MaxMana;
		Intelligence++;
		MaxMana = 10 * (Intelligence + GlobalVars.Inventory.GetBonusInt());
		Mana = Ratio * MaxMana;
		CaracPoints--;
	}
	public void AddDexterity()
	{
		Dexterity++;
		CaracPoints--;
	}
	public void AddVitality()
	{
		// Keeps the life fraction. 135/270 with vitality 7 → 8 gives max 280 and life 140.
		float Ratio = Life / MaxLife;
		Vitality++;
		MaxLife = 200 + 10 * (Vitality + GlobalVars.Inventory.GetBonusVit());
		Life = Ratio * MaxLife;
		CaracPoints--;
	}
	/// <summary>
	/// Spell must be an index from 0 to 7; the point is added to the base level, not the bonus.
	/// </summary>
	public void AddSpellPoint(int Spell)
	{
		Spells[Spell]++;
		MagicPoints--;
	}

	/// <summary>
	/// Back to the Init spell list with all attack, arrow and aura types off.
	/// </summary>
	public void ResetSpells()
	{
		AuraType = 0;
		AttackType = 0;
		FlecheType = 0;
		Spells = new List<int>(new[] {1, 0, 0, 0, 0, 0, 0, 0});		
	}

	/// <summary>
	/// Val is added to both the hero's gold and the lifetime total; reaching 999999 unlocks
	/// Millionaire.
	/// </summary>
	public void AddGold(int Val)
	{
		Gold = Gold + Val;
		GlobalVars.TotalGold += Val;
		if (Gold >= 999999) {
			GlobalVars.Stage.UnlockAchievement("Millionaire");
		}
	}

	public void AddPotionLife()
	{
		PotionLife = System.Math.Min(15, (PotionLife + 1));
	}

	public void AddPotionMana()
	{
		PotionMana = System.Math.Min(15, (PotionMana + 1));
	}

	public void AddCaracPoints()
	{
		CaracPoints = CaracPoints + 1;
	}

	public void AddMagicPoints(int Point = 1)
	{
		MagicPoints = MagicPoints + Point;
	}

	public void RemoveGold(int Val)
	{
		Gold = Gold - Val;
	}

	public int GetCaracPoints()
	{
		return CaracPoints;
	}

	public int GetMagicPoints()
	{
		return MagicPoints;
	}

	public float GetLife()
	{
		return Life;
	}

	public float GetMana()
	{
		return Mana;
	}

	public int GetStrength()
	{
		return Strength;
	}

	public int GetIntelligence()
	{
		return Intelligence;
	}

	public int GetDexterity()
	{
		return Dexterity;
	}

	public int GetVitality()
	{
		return Vitality;
	}

	public int GetAuraType()
	{
		return AuraType;
	}

	public int GetAttackType()
	{
		return AttackType;
	}

	public int GetFlecheType()
	{
		return FlecheType;
	}

	public int GetExperience()
	{
		return Experience;
	}

	public int GetNextLevel()
	{
		return NextLevel;
	}

	public int GetStartLevel()
	{
		return StartLevel;
	}

	public int GetLevel()
	{
		return Level;
	}

	public int GetPotionMana()
	{
		return PotionMana;
	}

	public int GetPotionLife()
	{
		return PotionLife;
	}

	public int GetGold()
	{
		return Gold;
	}

	/// <summary>
	/// Returns a fresh list of base level + inventory bonus per slot; the bonus array needs at
	/// least as many entries as Spells.
	/// </summary>
	public List<int> GetSpells()
	{
		List<int> Spells = new List<int>();
		int[] Row = GlobalVars.Inventory.GetBonusSkill();
		for (int Cpt = 0; Cpt < this.Spells.Count; Cpt++) {
			Spells.Add(this.Spells[Cpt] + Row[Cpt]);
		}
		return Spells;
	}

	public Vector3 GetDestination()
	{
		return Destination;
	}

	public Bounds GetBounds()
	{
		return Bounds;
	}

	/// <summary>
	/// Deals one melee hit to cible, or to the enemy target by default. Damage is strength-based
	/// plus magic bonuses, then scaled by (critic + chance)/100. On a registered hit, part of it is
	/// returned as life and mana.
	/// </summary>
	public void Strike(int special = 0, EnemyManager cible = null)
	{
		//
		// Gestion de la pause
		//

		if (GlobalVars.Pause > 0) {
			return;
		}	
		if (Dead) {
			return;
		}

		//
		// Détermine l'enemy visé
		//

		if (cible == null) {
			// The as cast yields null for a non-enemy target, which ends the strike.
			cible = Cible as EnemyManager;
		}
		if (cible == null) {
			return;
		}
		if (cible.Type != "Enemy") {
			return;
		}

		//
		// Sound
		//

		if (GlobalVars.Classe == "Warrior") {
			// Integer Random.Range excludes 3, so one of three sounds (0 to 2) is picked.
			GlobalVars.Stage.Sword[Random.Range(0, 3)].Play();
		} else if (GlobalVars.Classe == "Wizard") {
			GlobalVars.Stage.Punch[Random.Range(0, 3)].Play();
		}

		//
		// Calcul du damage
		//

		float Cost = 0f;
		float Magic = 0f;
		float LifeVol = 0f;
		float Degats = 0f;
		int chance = 100;
		int critic = 0;
		string head = string.Empty;
		List<int> Spells = GetSpells();

		//
        // Dommages magiques
        //

		Magic = GlobalVars.Inventory.GetBonusMagic();
        // Inventory magic damage sets the element sent with the hit: type 0 is Fire, any other is
        // Ice.
        if (Magic > 0) {
			if (GlobalVars.Inventory.GetMagicType() == 0) {
				head = "Fire";
			} else {
				head = "Ice";
			}
		}

		// Critical aura bonus: Warrior 20 + 5 × Spells[3], Archer 20 + 5 × Spells[5]; Spells[3]=2
		// gives 30.
		if (AuraType == 4 && Classe == "Warrior") {
			critic = 20 + 5 * Spells[3];
		} else if (AuraType == 4 && Classe == "Archer") {
			critic = 20 + 5 * Spells[5];
		}
		// Fast attack replaces any aura critic: 0 below level 5, then 6 per level above 4, so
		// level 6 gives 12.
		if (AttackType == 1) {
			critic = Spells[4] < 5 ? 0 : 6 * (Spells[4] - 4);
		}

		//
		// Degats magique de contact
		//

		else if (AttackType == 3) {
			// Fire contact costs max(5 − 0.2 × level, 1) and adds 2 × level + intelligence/8 only
			// when affordable. Level 2 costs 4.6.
			Cost = System.Math.Max((5f - 0.2f * Spells[0]), 1f);
			if (Mana >= Cost) {
				Magic = Magic + 2 * Spells[0] + (int)System.Math.Floor(Intelligence / 8f);
				Mana = Mana - Cost;
				head=  "Fire";
			}
		}

		//
		// Special Attack
		//

		if (special == 1) {
			// Special codes come from callers: 1 fire, 2 ice, 3 critic from Spells[2], 4 heavy
			// critic, 5 lowered chance, 6 jump, 7 rush shock.
			Magic = Magic + 2f * Spells[0] + (int)System.Math.Floor(Intelligence / 8f);
			head = "Fire";
		} else if (special == 2) {
			Magic = Magic + 1.5f * Spells[1] + (int)System.Math.Floor(Intelligence / 8f);
			head = "Ice";
		} else if (special == 3) {
			critic = Spells[2] < 3 ? 0 : 6 * (Spells[2] - 2) + critic;
		} else if (special == 4) {
			critic += 50 + 25 * Spells[3];
		} else if (special == 5) {
			// Uses the base level from the field, without inventory bonus; level 5 makes the
			// multiplier base 80 instead of 100.
			chance = 70 + 2 * this.Spells[4];
		} else if (special == 6) {
			head = "Fort";
		} else if (special == 7) {
			critic += 75 + 25 * Spells[1];
			head = "Choc";
		}
	
		//
		// Degats physiques et magiques
		//

		Degats = CalculDegats() + Magic;

		//
		// Bonus dommage Spécial
		//

		if (special == 3) {
			// Special 3 hits cut damage to 50% below level 2, otherwise to 40%.
			if (Spells[2] < 2) {
				Degats *= 0.5f;
			} else {
				Degats *= 0.4f;
			}
		}

		//
		// Total Bonus
		//

		Degats = Degats * (critic + chance) / 100f;
		
		// The multiplier was applied just above: chance 100 with critic 30 gives ×1.3. Life and
		// mana are stolen only when the target reports the hit as registered.
		if (cible.Touched(Degats, head, false)) {
			LifeVol = GlobalVars.Inventory.GetVolLife();
			// Steal is a percent of the damage dealt: 10% of 20 damage returns 2 life. Aura 5 adds
			// 8 + 2 × Spells[7] percent.
			if (AuraType == 5) {
				LifeVol = LifeVol + 8f + 2f * Spells[7];
			}
			float Temp = LifeVol * Degats / 100f;
			Life = System.Math.Min(Life + Temp, MaxLife);

			LifeVol = GlobalVars.Inventory.GetVolMana();
			if (AuraType == 2) {
				LifeVol = LifeVol + 8f + 2f * Spells[6];
			}
			Temp = LifeVol * Degats / 100f;
			Mana = System.Math.Min(Mana + Temp, MaxMana);
		}
	}

	/// <summary>
	/// Fires one or more arrows at the enemy target's aim point. Each special arrow kind charges
	/// mana; when mana is short it falls back to a plain type-0 arrow.
	/// </summary>
	public void Shoot()
	{
		//
		// Gestion de la pause
		//

		if (GlobalVars.Pause > 0) {
			return;
		}	
		if (Dead) {
			return;
		}
		if (Cible == null) {
			return;
		}
		if (Cible.Type != "Enemy") {
			return;
		}

		//
		// Sound
		//
		
		GlobalVars.Stage.Bow.Play();

		EnemyManager Target = Cible as EnemyManager;
		Object PrefabProj = null;
		GameObject LeProj = null;
		Transform Holder = GlobalVars.Stage.GetBoardHolder();

		int Type = 0;
		List<int> Spells = GetSpells();
		if (FlecheType == 1) {
			// Fire arrow cost is max(3 − 0.5 × level, 1); level 2 costs 2.
			float Mana = System.Math.Max((3f - 0.5f * Spells[0]), 1f);
			if (Mana > this.Mana) {
				PrefabProj = Resources.Load ("Projectiles/Sprite/Arrow");
			} else {
				PrefabProj = Resources.Load("Projectiles/Sprite/FireArrow");
				this.Mana = this.Mana - Mana;
				Type = 1;
			}
		} else if (FlecheType == 2) {
			float Mana = System.Math.Max((3f - 0.5f * Spells[1]), 1f);
			if (Mana > this.Mana) {
				PrefabProj = Resources.Load ("Projectiles/Sprite/Arrow");
			} else {
				PrefabProj = Resources.Load("Projectiles/Sprite/IceArrow");
				this.Mana = this.Mana - Mana;
				Type = 2;
			}
		} else if (FlecheType == 3) {
			float Mana = 4f;
			if (Mana > this.Mana) {
				PrefabProj = Resources.Load ("Projectiles/Sprite/Arrow");
			} else {
				PrefabProj = Resources.Load("Projectiles/Sprite/Arrow");
				this.Mana = this.Mana - Mana;
				Type = 3;
			}
		} else if (FlecheType == 4) {
			float Mana = 12 + 3 * Spells[3];
			if (Mana > this.Mana) {
				PrefabProj = Resources.Load ("Projectiles/Sprite/Arrow");
			} else {
				PrefabProj = Resources.Load("Projectiles/Sprite/Arrow");
				this.Mana = this.Mana - Mana;
				Type = 4;
			}
		} else if (FlecheType == 5) {
			float Mana = 12 + Spells[4];
			if (Mana > this.Mana) {
				PrefabProj = Resources.Load ("Projectiles/Sprite/Arrow");
			} else {
				PrefabProj = Resources.Load("Projectiles/Sprite/Arrow");
				this.Mana = this.Mana - Mana;
				Type = 5;
			}
		} else {
			// Arrow kind 0 is always a free plain arrow.
			PrefabProj = Resources.Load("Projectiles/Sprite/Arrow");
		}

		if (Type == 3) {
			//
			// Triple fleches
			//

			Vector3 Projection = Target.transform.position + Target.GetCiblePos();

			// Arrows spawn 0.3 above the hero and are parented to the board, so they move with the
			// world when the hero walks.
			LeProj = Instantiate(PrefabProj, transform.position + new Vector3(0f, 0.3f), Quaternion.identity) as GameObject;
			LeProj.transform.SetParent(Holder);
			LeProj.GetComponent<Arrow>().Init(Projection, Type);
			// The aim vector is rotated about the hero: −15° for the second arrow, then +30° for
			// the third, giving a ±15° spread.
			Projection = Quaternion.Euler(0, 0, -15) * Projection;

			LeProj = Instantiate(PrefabProj, transform.position + new Vector3(0f, 0.3f), Quaternion.identity) as GameObject;
			LeProj.transform.SetParent(Holder);
			LeProj.GetComponent<Arrow>().Init(Projection, Type);
			Projection = Quaternion.Euler(0, 0, 30) * Projection;

			LeProj = Instantiate(PrefabProj, transform.position + new Vector3(0f, 0.3f), Quaternion.identity) as GameObject;
			LeProj.transform.SetParent(Holder);
			LeProj.GetComponent<Arrow>().Init(Projection, Type);
		} else if (Type == 5) {
			//
			// Multishot
			//

			Vector3 Projection = Target.transform.position + Target.GetCiblePos();
			// 24 arrows each turned 15° further cover a full 360° ring.
			for (int Cpt = 0; Cpt < 24; Cpt++) {
				Projection = Quaternion.Euler(0, 0, 15) * Projection;
				LeProj = Instantiate(PrefabProj, transform.position + new Vector3(0f, 0.3f), Quaternion.identity) as GameObject;
				LeProj.transform.SetParent(Holder);
				LeProj.GetComponent<Arrow>().Init(Projection, Type);
			}
		} else {
			LeProj = Instantiate(PrefabProj, transform.position + new Vector3(0f, 0.3f), Quaternion.identity) as GameObject;
			LeProj.transform.SetParent(Holder);
			LeProj.GetComponent<Arrow>().Init(Target.transform.position + Target.GetCiblePos(), Type);
		}
	}

	/// <summary>
	/// Applies an incoming hit: ignored during pause or death. It is then reduced by armour or
	/// level gap, by dodge, by elemental resistance and by the shield aura, and may freeze or
	/// poison the hero. An untargeted hero turns on its attacker.
	/// </summary>
	public void Touched(float Degats, EnemyManager Attacker, string MagicType = "")
	{
		//
		// Invulnérable
		//

		if (GlobalVars.Pause > 0) {
			return;
		}
		if (Dead) {
			return;
		}

		//
		// Récupere le niveau de l'attaquant
		//

		int LvlAttacker = GlobalVars.CurrentStage;
		// Without an attacker, the current stage number is used as the attacker's level.
		if (Attacker != null) {
			LvlAttacker = Attacker.GetLevel();
		}

		//
		// Dégats magiques
		//

		int Def = GlobalVars.Inventory.GetTotalDef();
		// Armour reference grows by 120 every four attacker levels; level 5 gives 240.
		int Zero = 120 * ((int)Mathf.Floor(LvlAttacker/4f) + 1);
		float PDegEsq = 0f;
		// More than 9 levels above the attacker cuts 90%; more than 10 below cuts nothing;
		// otherwise 0.2 + 0.5 × Def/Zero, so Def 48 against 240 cuts 30%.
		if (Level - LvlAttacker > 9) {
			PDegEsq = 0.9f;
		} else if (LvlAttacker - Level > 10) {
			PDegEsq = 0f;
		} else {
			PDegEsq = 0.2f + 0.5f * (float)Def/(float)Zero;
		}

		//
		// Application des dommages
		//

		Vector3 Vect = new Vector3(0f, 0.2f);
		Vector3 VectOrientation = new Vector3(-1, 1);
		List<int> Spells = GetSpells();
		// Dodge chance in percent, capped at 75; dexterity 25 with no bonus gives 5.
		float Esq = Mathf.Min(75, (Dexterity + GlobalVars.Inventory.GetBonusDex())/5 + GlobalVars.Inventory.GetBonusEsq());

		//
		// Esquive
		//

		if (Random.Range(0, 100) < Esq) {
			// A dodge shows a Missed effect, mirrored when the hero faces left, and the hit is
			// ignored entirely.
			Object Circle = Resources.Load("Effect/Missed");
			GameObject Missed = Instantiate(Circle, Vect, Quaternion.identity) as GameObject;
			Missed.transform.SetParent(transform, false);
			if (transform.localScale == VectOrientation) {
				Missed.transform.localScale = VectOrientation;
			}
			return;
		}

		Degats = (1f - PDegEsq) * Degats;

		//
		// Bonus/Malus dommages magiques
		//

		float Morm = 1f;
		// Each element is reduced by its matching inventory resistance percent; the factor is
		// capped at 1 so resistance never amplifies.
		if (MagicType == "Ice") {
			Morm = Mathf.Min((1 - GlobalVars.Inventory.GetBonusIce() / 100), 1);
		} else if (MagicType == "Poison") {
			Morm = Mathf.Min((1 - GlobalVars.Inventory.GetBonusPoison() / 100), 1);
		} else if (MagicType == "Fire") {
			Morm = Mathf.Min((1 - GlobalVars.Inventory.GetBonusFire() / 100), 1);
		} else if (MagicType == "Lightning") {
			Morm = Mathf.Min((1 - GlobalVars.Inventory.GetBonusLightning() / 100), 1);
		}
		Degats = Morm * Degats;

		//
		// Aura Shield
		//

		if (AuraType == 3) {
			// Shield aura absorbs 0.25 + 0.05 × Spells[6] of the damage (at most all) if mana pays
			// that share. Level 3 absorbs 40%: 20 damage costs 8 mana and 12 gets through.
			float ManaNeed = System.Math.Min(1f, (0.25f + 0.05f * Spells[6]));
			if (Mana >= ManaNeed * Degats) {
				Mana = Mana - ManaNeed * Degats;
				Degats *= (1f - ManaNeed);
			}
		}

		//
		// Gel
		//

		int rdm = (int)Mathf.Floor(Random.Range(0, 4 - LvlAttacker + Level));
		// Freeze roll range is 4 minus the attacker's lead: equal levels draw 0 to 3, one chance
		// in four. Freeze applies the damage itself, hence the early return.
		if (MagicType == "Ice" && rdm == 0 && this.Ice == 0) {
			Freeze(Degats, LvlAttacker);
			return;
		}

		//
		// Poison
		//

		if (MagicType == "Poison" && this.Poison == 0) {
			// Poison length is 120 + 24 per level the attacker is above the hero, scaled by poison
			// resistance.
			this.Poison = 120 + 24 * (LvlAttacker - Level);
			float Coef = (1 - GlobalVars.Inventory.GetBonusPoison() / 100);
			this.Poison = (int)Mathf.Floor(this.Poison * Coef);
		}

		// Same death handling as Freeze: Timer reset so Update's 60-frame countdown starts.
		Life = System.Math.Max(0, Life - Degats);
		if (Life == 0) {
			Play("Dead");
			Dead = true;
			Action = false;
			ActionNb = 0;
			Timer = 0;
			GlobalVars.Dead++;
			GlobalVars.TotalDead++;
		} else {
			if (this.Ice == 0) {
				if (MagicType == "Ice") {
					Object Circle = Resources.Load("Effect/Ice");
					GameObject Freeze = Instantiate(Circle, Vect, Quaternion.identity) as GameObject;
					Freeze.transform.SetParent(transform, false);
				} else if (MagicType == "Fire") {
					Object Circle = Resources.Load("Effect/Explosion");
					GameObject Explose = Instantiate(Circle, Vect, Quaternion.identity) as GameObject;
					Explose.transform.SetParent(transform, false);
				}
			}
		}
		// An idle hero turns to fight whoever hit it.
		if (Cible == null && Attacker != null)	{
			Cible = Attacker;
			Destination = Cible.transform.position;
		}
	}

	/// <summary>
	/// Fires the queued spell or, with no spell queued, the ranged magic attack. It returns at once
	/// while the spell cooldown runs. Mana for queued spells was paid in Activate; magic types 4 to
	/// 6 need Cible to be an enemy.
	/// </summary>
	public void Cast()
	{
		//
		// No longer magic
		//

		if (this.Magic > 0) {
			return;
		}
	
		//
		// Cas pour le tir de magissile
		//

		EnemyManager TheCible;
		GameObject Magic;
		Transform Holder = GlobalVars.Stage.GetBoardHolder();
		Vector3 Direction;
		// Intelligence adds one power level per 8 points; 17 gives 2.
		float Lvl = (int)System.Math.Floor(Intelligence / 8f);
		float Element = 0f;
		float MMin = 0f;
		float MMax = 0f;
		float Healed = 0f;
		int Cure = 0;
		List<int> Spells = GetSpells();
		// Each spell clears CurrentSpell first, so it fires only once.
		if (CurrentSpell == "ManaBall") {
			CurrentSpell = string.Empty;

			//
			// Check for nearest enemy
			//

			TheCible = GetSpellCible();
			
			Magic = Instantiate(Resources.Load("Projectiles/Sprite/ManaBall"), transform.position + new Vector3(0f, 0.2f), Quaternion.identity) as GameObject;
			Magic.transform.SetParent(Holder);
			// With no living enemy the mana ball flies straight right.
			if (TheCible == null) {
				Direction = new Vector3(1, 0);
			} else {
				Direction = TheCible.transform.position + TheCible.GetCiblePos();
			}
			Magic.GetComponent<MagicBall>().Init(Direction);
			GlobalVars.Stage.Fireball.Play();

		//
		// Jump
		//

		} else if (CurrentSpell == "Jump") {
			CurrentSpell = string.Empty;

			// Jump strikes every living enemy within 0.7 with special 6.
			List<EnemyManager> EnemyList = GlobalVars.Stage.GetEnemyList();
			foreach (EnemyManager Enem in EnemyList) {
				if (Enem.IsDead() == true) {
					continue;
				}
				if (Enem.transform.position.magnitude < 0.7) {
					Strike(6, Enem);
				}
			}

		//
		// Soin
		//

		} else if (CurrentSpell == "Healing") {
			CurrentSpell = string.Empty;
			// Heals 20 + 5 × level percent of max life, up to 100%; level 2 on 270 life heals 81.
			Cure = System.Math.Min(20 + 5 * Spells[6], 100);
			Healed = Cure * MaxLife / 100f;			
			Life = System.Math.Min(Life + Healed, MaxLife);

		//
		// Lightning
		//

		} else if (CurrentSpell == "Lightning") {
			CurrentSpell = string.Empty;

			// Eight bolts at 45° steps around the hero.
			for (int Cpt = 0; Cpt < 8; Cpt++) {
				Direction = new Vector3((float)System.Math.Cos(Cpt * System.Math.PI / 4), (float)System.Math.Sin(Cpt * System.Math.PI / 4));

				Magic = Instantiate(Resources.Load("Projectiles/Sprite/Lightning"), transform.position + 0.2f * Direction, Quaternion.identity) as GameObject;
				Magic.transform.SetParent(Holder);
				Magic.GetComponent<Lightning>().Init(Direction);
			}
			GlobalVars.Stage.Electricity.Play();

		//
		// IceRing
		//
		} else if (CurrentSpell == "IceRing") {
			CurrentSpell = string.Empty;

			Magic = Instantiate(Resources.Load("Projectiles/Sprite/IceRing"), transform.position, Quaternion.identity) as GameObject;
			Magic.transform.SetParent(Holder);

			List<EnemyManager> EnemyList = GlobalVars.Stage.GetEnemyList();
			foreach (EnemyManager Enem in EnemyList) {
				if (Enem.IsDead() == true) {
					continue;
				}
				if (Enem.transform.position.magnitude < 0.7) {
					// Ice ring freeze strength is drawn between level + power and 3 more; spell 2
					// and power 1 give 3 to 6.
					MMin = (1f * Spells[5] + Lvl);
					MMax = (3f + 1f * Spells[5] + Lvl);
					Element = UnityEngine.Random.Range(MMin, MMax);
					Enem.Freeze(Element, Level);
				}
			}
			GlobalVars.Stage.Fireball.Play();
			
		//
		// Magissile Auto
		//

		} else if (AttackType == 4) {
			// Ranged magic aims at the target's position plus its aim offset.
			Magic = Instantiate(Resources.Load("Projectiles/Sprite/FireBall"), transform.position + new Vector3(0f, 0.2f), Quaternion.identity) as GameObject;
			Magic.transform.SetParent(Holder);
			Magic.GetComponent<MagicBall>().Init(Cible.transform.position + (Cible as EnemyManager).GetCiblePos());

		} else if (AttackType == 5) {
			Magic = Instantiate(Resources.Load("Projectiles/Sprite/IceBall"), transform.position + new Vector3(0f, 0.2f), Quaternion.identity) as GameObject;
			Magic.transform.SetParent(Holder);
			Magic.GetComponent<MagicBall>().Init(Cible.transform.position + (Cible as EnemyManager).GetCiblePos());

		} else if (AttackType == 6) {
			Magic = Instantiate(Resources.Load("Projectiles/Sprite/FireWave"), transform.position + new Vector3(0f, 0.2f), Quaternion.identity) as GameObject;
			Magic.transform.SetParent(Holder);
			Magic.GetComponent<MagicBall>().Init(Cible.transform.position + (Cible as EnemyManager).GetCiblePos());
		}
	}

	/// <summary>
	/// Returns the current enemy target; otherwise the nearest living enemy closer than 1000, or
	/// null.
	/// </summary>
	EnemyManager GetSpellCible()
	{
		EnemyManager TheCible = null;
		if (Cible != null && Cible.Type == "Enemy") {
			TheCible = Cible as EnemyManager;
		} else {
			float Min = 1000f;
			List<EnemyManager> EnemyList = GlobalVars.Stage.GetEnemyList();
			foreach (EnemyManager Enem in EnemyList) {
				if (Enem.IsDead() == true) {
					continue;
				}
				if (Enem.transform.position.magnitude < Min) {
					TheCible = Enem;
					Min = Enem.transform.position.magnitude;
				}
			}
		}
		return TheCible;
	}

	/// <summary>
	/// Applies aptitude slot 0 to 7 for the hero's class; a slot at level 0 is ignored. Toggles
	/// switch a type on, or back to 0 when pressed again; queued spells pay mana now and refuse if
	/// unaffordable or already queued.
	/// </summary>
	public void Activate(int Aptitude)
	{
		//
		// Gestion de la pause
		//

		if (GlobalVars.Pause > 0) {
			return;
		}

		List<int> Spells = GetSpells();
		if (Spells[Aptitude] == 0) {
			return;
		}
		float Mana = 0f;
		if (Classe == "Warrior") {
			//
			// Mouvement Rapide/Attaque Normal
			//

			if (Aptitude == 0) {
				// Toggling to 0 means a second press returns to normal attacks.
				AttackType = (AttackType == 3) ? 0 : 3;

			//
			// Attaque Rapide
			//

			} else if (Aptitude == 1) {
				AttackType = (AttackType == 2) ? 0 : 2;
				
			//
			// Boule de mana
			//

			} else if (Aptitude == 2) {
				// Mana ball costs max(6 − 0.5 × level, 3); level 4 costs 4.
				Mana = System.Math.Max((6f - 0.5f * Spells[2]), 3f);
				if (Mana > this.Mana || CurrentSpell == "ManaBall") {
					return;
				}
				this.Mana = this.Mana - Mana;
				CurrentSpell = "ManaBall";
				Instantiate(Resources.Load("Effect/BlueMagic-Bottom"), new Vector3(0f, 0f), Quaternion.identity);
				Instantiate(Resources.Load("Effect/BlueMagic-Top"), new Vector3(0f, 0f), Quaternion.identity);

			//
			// Critic
			//

			} else if (Aptitude == 3) {
				// Every aura toggle destroys the current aura visual, so switching auras replaces
				// it.
				if (Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				AuraType = (AuraType == 4) ? 0 : 4;
				if (AuraType == 4) {
					Aura = Instantiate(Resources.Load("Effect/YellowCircle"), new Vector3(0f, 0f), Quaternion.identity) as GameObject;
				}

			//
			// Sort de zone
			//

			} else if (Aptitude == 4) {
				AttackType = (AttackType == 1) ? 0 : 1;

			//
			// Bond
			//

			} else if (Aptitude == 5) {
				Mana = 12f;
				if (Mana > this.Mana || CurrentSpell == "Jump") {
					return;
				}
				this.Mana = this.Mana - Mana;
				CurrentSpell = "Jump";
				Instantiate(Resources.Load("Effect/Earth"), new Vector3(0f, 0.25f), Quaternion.identity);

			//
			// Absorption
			//

			} else if (Aptitude == 6) {
				if (Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				AuraType = (AuraType == 3) ? 0 : 3;
				if (AuraType == 3) {
					Aura = Instantiate(Resources.Load("Effect/Shield"), new Vector3(0f, 0.15f), Quaternion.identity) as GameObject;
				}

			//
			// Penetration
			//

			} else if (Aptitude == 7) {
				if (Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				AuraType = (AuraType == 5) ? 0 : 5;
				if (AuraType == 5) {
					Aura = Instantiate(Resources.Load("Effect/RedBubbles"), new Vector3(0f, -0.02f), Quaternion.identity) as GameObject;
				}
			}
		} else if (Classe == "Wizard") {
			//
			// MagicBall/Attaque Normal
			//

			if (Aptitude == 0) {
				AttackType = (AttackType == 4) ? 0 : 4;

			//
			// Attaque Rapide
			//

			} else if (Aptitude == 1) {
				AttackType = (AttackType == 5) ? 0 : 5;
				
			//
			// Explosion
			//

			} else if (Aptitude == 2) {
				if (Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				AuraType = (AuraType == 1) ? 0 : 1;
				if (AuraType == 1) {
					Aura = Instantiate(Resources.Load("Effect/RedCircle"), new Vector3(0f, 0f), Quaternion.identity) as GameObject;
				}

			//
			// Fire Torrent
			//

			} else if (Aptitude == 3) {
				AttackType = (AttackType == 6) ? 0 : 6;

			//
			// Lightning
			//

			} else if (Aptitude == 4) {
				// Lightning costs 24 + 6 × level; level 2 costs 36.
				Mana = (24 + 6 * Spells[4]);
				if (Mana > this.Mana || CurrentSpell == "Lightning") {
					return;
				}
				this.Mana = this.Mana - Mana;
				CurrentSpell = "Lightning";
				Instantiate(Resources.Load("Effect/Lightning-Top"), new Vector3(0f, 0f), Quaternion.identity);
				Instantiate(Resources.Load("Effect/Lightning-Bottom"), new Vector3(0f, 0f), Quaternion.identity);

			//
			// Ice Ring
			//

			} else if (Aptitude == 5) {
				Mana = System.Math.Max((6f - 0.5f * Spells[5]), 3f);
				if (Mana > this.Mana || CurrentSpell == "IceRing") {
					return;
				}
				this.Mana = this.Mana - Mana;
				CurrentSpell = "IceRing";
				Instantiate(Resources.Load("Effect/IceMagic"), new Vector3(0f, 0f), Quaternion.identity);

			//
			// Healing
			//

			} else if (Aptitude == 6) {
				// Healing costs 24 minus its level, at least 12; level 3 costs 21.
				Mana = System.Math.Max((24 - Spells[6]), 12);
				if (Mana > this.Mana || CurrentSpell == "Healing") {
					return;
				}
				this.Mana = this.Mana - Mana;
				CurrentSpell = "Healing";
				GlobalVars.Stage.Magic.Play();
				Instantiate(Resources.Load("Effect/Healing"), new Vector3(0f, 0.2f), Quaternion.identity);

			//
			// Mana Shield
			//

			} else if (Aptitude == 7) {
				if (Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				AuraType = (AuraType == 2) ? 0 : 2;
				if (AuraType == 2) {
					Aura = Instantiate(Resources.Load("Effect/BlueCircle"), new Vector3(0f, -0.07f), Quaternion.identity) as GameObject;
				}
			}
		} else if (Classe == "Archer") {
			//
			// FireArrow
			//

			if (Aptitude == 0) {
				// Archer aptitudes 0 to 4 only select the arrow kind; Shoot charges the mana per
				// shot.
				FlecheType = (FlecheType == 1) ? 0 : 1;

			//
			// IceAero
			//

			} else if (Aptitude == 1) {
				FlecheType = (FlecheType == 2) ? 0 : 2;
				
			//
			// Aero Explosive
			//

			} else if (Aptitude == 2) {
				FlecheType = (FlecheType == 3) ? 0 : 3;

			//
			// Star Arrow
			//

			} else if (Aptitude == 3) {
				FlecheType = (FlecheType == 4) ? 0 : 4;

			//
			// Multi Shot
			//

			} else if (Aptitude == 4) {
				FlecheType = (FlecheType == 5) ? 0 : 5;

			//
			// Critic
			//

			} else if (Aptitude == 5) {
				if (Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				AuraType = (AuraType == 4) ? 0 : 4;
				if (AuraType == 4) {
					Aura = Instantiate(Resources.Load("Effect/YellowCircle"), new Vector3(0f, 0f), Quaternion.identity) as GameObject;
				}

			//
			// Mana Shield
			//

			} else if (Aptitude == 6) {
				if (Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				AuraType = (AuraType == 2) ? 0 : 2;
				if (AuraType == 2) {
					Aura = Instantiate(Resources.Load("Effect/BlueCircle"), new Vector3(0f, -0.07f), Quaternion.identity) as GameObject;
				}

			//
			// Penetration
			//

			} else if (Aptitude == 7) {	
				if (Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				AuraType = (AuraType == 5) ? 0 : 5;
				if (AuraType == 5) {
					Aura = Instantiate(Resources.Load("Effect/RedBubbles"), new Vector3(0f, -0.02f), Quaternion.identity) as GameObject;
				}
			}
		}
	}

	/// <summary>
	/// Fades out, then rebuilds the stage. On stages where number mod 5 is 4 (4, 9, 14…) it first
	/// steps back one stage. It restores the hero and places the player 2 units above the end
	/// position.
	/// </summary>
	public IEnumerator RestartStage()
	{
		float fadeTime = GlobalVars.Stage.GetComponent<Fading>().BeginFade(1);
		yield return new WaitForSeconds(fadeTime);

   		if (GlobalVars.CurrentStage % 5 == 4) {
			GlobalVars.CurrentStage--;
		}

		GlobalVars.Stage.StartStage();
		Restart();	
	
		// Subtracting (0, −2) adds 2 on y.
		Vector3 StartPos = GlobalVars.Stage.GetEndPos() - new Vector3(0f, -2f);
		GlobalVars.Stage.SetPlayerPos(StartPos);
	}

	/// <summary>
	/// Fades, saves, then advances the stage and records the highest stage reached.
	/// </summary>
	public IEnumerator ChangeStage()
	{
		float fadeTime = GlobalVars.Stage.GetComponent<Fading>().BeginFade(1);
		yield return new WaitForSeconds(fadeTime);
		GlobalVars.Stage.Save();
		GlobalVars.CurrentStage++;
		GlobalVars.MaxStage = System.Math.Max(GlobalVars.MaxStage, GlobalVars.CurrentStage);
		GlobalVars.Stage.StartStage();
	}

	public IEnumerator EnterTown()
	{
		float fadeTime = GlobalVars.Stage.GetComponent<Fading>().BeginFade(1);
		yield return new WaitForSeconds(fadeTime);
		GlobalVars.Stage.EnterTown();
	}

	/// <summary>
	/// Saves before leaving town so the trip starts from stored state.
	/// </summary>
	public IEnumerator LeaveTown()
	{
		float fadeTime = GlobalVars.Stage.GetComponent<Fading>().BeginFade(1);
		yield return new WaitForSeconds(fadeTime);
		GlobalVars.Stage.Save();
		GlobalVars.Stage.LeaveTown();
	}

	/// <summary>
	/// Writes the hero's state as JSON to "&lt;slot&gt;Player.dat" in persistent data. Max life and
	/// mana are not stored because Update recomputes them.
	/// </summary>
	public void Save()
	{
		PlayerDatas data = new PlayerDatas();
		data.Dead = Dead;
		data.Life = Life;
		data.Mana = Mana;
		data.AuraType = AuraType;
		data.AttackType = AttackType;
		data.FlecheType = FlecheType;
		data.Level = Level;
		data.Strength = Strength;
		data.Intelligence = Intelligence;
		data.Dexterity = Dexterity;
		data.Vitality = Vitality;
		data.Experience = Experience;
		data.NextLevel = NextLevel;
		data.StartLevel = StartLevel;
		data.CaracPoints = CaracPoints;
		data.MagicPoints = MagicPoints;
		data.Spells = Spells;
		data.PotionMana = PotionMana;
		data.PotionLife = PotionLife;
		data.Gold = Gold;

		string Json = JsonUtility.ToJson(data);
		File.WriteAllText(Application.persistentDataPath + "/" + GlobalVars.Slot + "Player.dat", Json);
	}

	public void Load()
	{
		string Path = Application.persistentDataPath + "/" + GlobalVars.Slot + "Player.dat";
		// With no file, the current state is left untouched.
		if (File.Exists(Path)) {
			PlayerDatas data = JsonUtility.FromJson<PlayerDatas>(File.ReadAllText(Path));

			Dead = data.Dead;
			Life = data.Life;
			Mana = data.Mana;
			AuraType = data.AuraType;
			AttackType = data.AttackType;
			FlecheType = data.FlecheType;
			// Recreates the visual for the saved aura, using the same offsets Activate uses.
			if (AuraType == 1) {
				Aura = Instantiate(Resources.Load("Effect/RedCircle"), new Vector3(0f, 0f), Quaternion.identity) as GameObject;
			} else if (AuraType == 2) {
				Aura = Instantiate(Resources.Load("Effect/BlueCircle"), new Vector3(0f, -0.07f), Quaternion.identity) as GameObject;
			} else if (AuraType == 3) {
				Aura = Instantiate(Resources.Load("Effect/Shield"), new Vector3(0f, 0.15f), Quaternion.identity) as GameObject;
			} else if (AuraType == 4) {
				Aura = Instantiate(Resources.Load("Effect/YellowCircle"), new Vector3(0f, 0f), Quaternion.identity) as GameObject;
			} else if (AuraType == 5) {
				Aura = Instantiate(Resources.Load("Effect/RedBubbles"), new Vector3(0f, -0.02f), Quaternion.identity) as GameObject;
			}
			Level = data.Level;
			Strength = data.Strength;
			Intelligence = data.Intelligence;
			Dexterity = data.Dexterity;
			Vitality = data.Vitality;
			Experience = data.Experience;
			NextLevel = data.NextLevel;
			StartLevel = data.StartLevel;
			CaracPoints = data.CaracPoints;
			MagicPoints = data.MagicPoints;
			Spells = data.Spells;
			PotionMana = data.PotionMana;
			PotionLife = data.PotionLife;
			Gold = data.Gold;
		}
	}
	#endregion
}
