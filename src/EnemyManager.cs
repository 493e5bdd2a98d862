/*
 * Runs one enemy on the board. Init or Load sets its level-scaled stats, its rank and its aura.
 * Update then runs each frame: it sorts the sprite by screen height, counts down freezes, waits
 * out the attack cadence, and then idles, walks toward the world origin or starts an attack. The
 * code treats the origin as the player sprite's position, so distance to the origin decides both
 * detection and attack range. AttackEnd and HitEnd clear the Attack and Hit flags and restart the
 * cadence timer. Damage arrives through Touched and Freeze, and Dying hands the corpse back to
 * Update to fade and remove it. Save and Load copy the rank, aura and stat fields to and from
 * EnemyDatas.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;



public class EnemyManager : Sprite {

	/// <summary>
	/// Rank of the enemy. It is 2 for the four named bosses, 1 for a special elite from Init and 0
	/// otherwise. Dying uses it to pick the drop tier, and Update uses it to run the boss
	/// life-threshold phases.
	/// </summary>
	private int Boss;
	public string MagicType = "";
	public float DistDetect = 2f;
	public float DistAttack = 0.5f;
	public float EnemySpeed = 4f;
	public float EnemyLife = 100f;
	public float DmgMin = 2f;
	public float DmgMax = 3f;
	/// <summary>
	/// Length of the idle cycle after an attack or hit. Timer starts at 1 and wraps to 0 at
	/// Cadence, so with 25 the enemy skips 24 frames before acting again.
	/// </summary>
	public int Cadence = 25;
	public string Path = "";
	private string Special = "";
	private string SpecialDesc = "";
	/// <summary>
	/// Percent bonus applied by CalculDegats. It is 2+2*Level for normal enemies and 6+6*Level for
	/// bosses.
	/// </summary>
	private float EnemyStrengh = 0f;

	private SpriteRenderer Renderer;
	private GameObject Shadow;
	private GameObject Aura;

	private Animator Anim;

	private float MaxLife = 100f;
	private int Level = 1;
	private float Scale = 1f;
	private bool Hit = false;
	private bool Attack = false;
	private bool Dead = false;
	private bool Riposte = false;
	private float Life = 0f;
	/// <summary>
	/// Shared counter. While alive it drives the cadence wait, and after death it clocks the
	/// fade-out from 0 to 110.
	/// </summary>
	private int Timer = 0;
	/// <summary>
	/// Number of boss life thresholds (75%, 50%, 25% of MaxLife) already triggered.
	/// </summary>
	private int BossAction = 0;
	/// <summary>
	/// Frames of freeze left. While it is positive, Update tints the sprite blue and skips all
	/// behaviour.
	/// </summary>
	private int Ice = 0;
	/// <summary>
	/// The first lightning hit sets this to 1. Every later lightning hit then returns true without
	/// dealing damage.
	/// </summary>
	private int Lightning = 0;
	private int Decompte = -1;
	/// <summary>
	/// Elite power index from 0 to 6, chosen in Init. 3 fires lightning when hit, 4 casts spells at
	/// random and 6 leeches life; the Diable boss also uses 6.
	/// </summary>
	private int AuraType = 0;
	private string AuraName = "";


	/// <summary>
	/// Dead is read here, so a corpse restored by Load before Start runs begins with the dead
	/// animation on sortingOrder 0, while a living enemy starts idle. The shadow is created here
	/// and parented without keeping its world position.
	/// </summary>
	void Start() {
		Renderer = this.GetComponent <SpriteRenderer>();

		Anim = this.GetComponent <Animator>();

		// Ajoute l'ombre des sprites
		Object Obj = Resources.Load("Game/Shadow");
		Shadow = Instantiate(Obj,Vector3.zero,Quaternion.identity) as GameObject;
		Shadow.transform.SetParent(this.transform,false);

		Renderer.material.color =  new Color(1,1,1,1);
		Shadow.GetComponent<SpriteRenderer>().material.color =  new Color(1,1,1,1);

		// Dead
		if(Dead) {
			Renderer.sortingOrder = 0;
			Play("Dead");
			Dead = true;
		} else {
			Renderer.sortingOrder = 1;
			Play("StopSE");
			Dead = false;
		}
		Hit = false;
		Attack = false;
		Timer = 0;
	}

	void Update() {
		
		// Corpse timeline: the body stays still for 90 frames, then fades over 20 frames as alpha
		// drops 0.05 per frame (Timer 100 gives 0.5), then it is removed and destroyed.
		if(Dead) {
			Play("Dead");
			// On stages where CurrentStage % 5 == 4, corpses are never faded or destroyed. Only
			// an aura is removed and the shadow hidden with it, once, so the corpse stays available for a revive.
			if(GlobalVars.CurrentStage%5 == 4) {
				if(Aura != null) {
					DestroyImmediate(Aura.gameObject);
					Shadow.SetActive(false);
					Aura = null;
				}
				return;
			}

			if(Timer < 90) {
				Timer++;
			} else if(Timer < 110) {
				Renderer.material.color =  new Color(1,1,1,1-(Timer-90)*0.05f);
				Shadow.GetComponent<SpriteRenderer>().material.color =  new Color(1,1,1,1-(Timer-90)*0.05f);
				if(Aura != null) {
					Aura.GetComponent<SpriteRenderer>().material.color =  new Color(1,1,1,1-(Timer-90)*0.05f);
				}
				Timer++;
			} else {
				// Removes this enemy from the shared stage list before destroying it, so the list
				// keeps no destroyed entry.
				List<EnemyManager> Enemies = GlobalVars.Stage.GetEnemyList ();
				for(int i=0; i<Enemies.Count; i++) {
					if(Enemies[i] == this) {
						Enemies.RemoveAt(i);
					}
				}
				if(Aura != null) {
					DestroyImmediate(Aura.gameObject);
				}
				DestroyImmediate(Shadow.gameObject);
				DestroyImmediate(this.gameObject);
			}

			return;
		}
		

		// Off-screen enemies stay frozen in place unless Riposte, which is set when they take
		// damage, keeps them pursuing while not rendered.
		if(!this.GetComponent<SpriteRenderer>().isVisible && !Riposte) {
			return;
		}
		if(GlobalVars.Pause > 0) {
			return;
		}

		// Depth sorting cuts the visible height (2*orthographicSize) into bands of size/15, and
		// higher rows get a lower order so lower sprites draw in front. With orthographicSize 5,
		// size is 10 and delta is 0.667, so y=4.5 lies between 5 and 4.33 and gets order 1.
		float size = 2.0f*Camera.main.orthographicSize;
		float delta = size/15;
		if(this.transform.position.y >= size/2) {
			Renderer.sortingOrder = 1;
		} else if(this.transform.position.y <= -size/2) {
			Renderer.sortingOrder = 30;
		} else {
			for(int i=1;i<30;i++) {
				if(this.transform.position.y < size/2-delta*(i-1)) {
					if(this.transform.position.y > size/2-delta*i) {
						Renderer.sortingOrder = i;
						break;
					}
				}
			}
		}

		// While frozen, Ice counts down and nothing else runs. The tint returns to white on the
		// frame Ice reaches 0.
		if(Ice > 0) {
			Ice--;
			if(Ice == 0) {
				Renderer.material.color =  new Color(1,1,1);
			} else {
				Renderer.material.color =  new Color(0.7f,0.7f,1);
			}
			return;
		}

		// Casting elites (AuraType 4) have a 1 in 48 chance per active frame. This check comes
		// before the Attack and Hit checks, so they also cast while attacking or staggered.
		if(AuraType == 4 && UnityEngine.Random.Range(0, 48) == 0) {
			Cast();
		}

		// Attack and Hit are cleared only by AttackEnd, HitEnd, Restart or Start, so the enemy
		// holds still until one of these runs.
		if(Attack) {
			return;
		}
		if(Hit) {
			return;
		}

		// Cadence
		if(Timer > 0) {
			Timer = (Timer+1)%Cadence;
			return;
		}

		// Comportements
		float Distmagn = this.transform.position.magnitude;
		// The enemy stays idle when within 0.1 of the top or bottom screen edge or beyond
		// DistDetect from the origin, unless Riposte forces pursuit. && binds tighter than ||, so
		// a dead player stops it even while Riposte is set.
		if((this.transform.position.y > (size/2-0.1f) || this.transform.position.y < (-size/2+0.1f) || Distmagn > DistDetect) && Riposte == false || GlobalVars.Sprite.IsDead()) {
			// Idle pose uses the SE animations above the origin and the NW ones below it.
			if(this.transform.position.y > 0) {
				Play("StopSE");
			} else {
				Play("StopNW");
			}
			return;
		}
		if(Distmagn > DistAttack) {
			// Bouge
			Move();
			if(this.transform.position.y > 0) {
				// The sign of localScale.x mirrors the sprite to face the origin. Scale keeps an
				// elite's 1.3 size while flipping.
				if(this.transform.position.x > 0) {
					this.transform.localScale = new Vector3(-Scale, Scale);
				} else {
					this.transform.localScale = new Vector3(Scale, Scale);
				}
				Play("WalkingSE");
			} else {
				if(this.transform.position.x < 0) {
					this.transform.localScale = new Vector3(-Scale, Scale);
				} else {
					this.transform.localScale = new Vector3(Scale, Scale);
				}
				Play("WalkingNW");
			}
		} else {
			// Attaque
			Riposte = false;
			if(this.transform.position.y > 0) {
				// Face
				if(this.transform.position.x > 0) {
					this.transform.localScale = new Vector3(-Scale, Scale);
				} else {
					this.transform.localScale = new Vector3(Scale, Scale);
				}
				Play("AttackSE");
				Attack = true;
			} else {
				// Dos
				if(this.transform.position.x < 0) {
					this.transform.localScale = new Vector3(-Scale, Scale);
				} else {
					this.transform.localScale = new Vector3(Scale, Scale);
				}
				Play("AttackNW");
				Attack = true;
			}
		}

		// Boss
		if(Boss == 2) {
			if(BossAction == 0 && Life < MaxLife*0.75f) {
				ExecuteAction();
				BossAction++;
				return;
			}
			if(BossAction == 1 && Life < MaxLife*0.5f) {
				ExecuteAction();
				BossAction++;
				return;
			}
			if(BossAction == 2 && Life < MaxLife*0.25f) {
				ExecuteAction();
				BossAction++;
				return;
			}
			if(Decompte >= 0) {
				ExecuteAction();
				return;
			}
		}
	}


	/// <summary>
	/// Steps toward the origin. If that step is blocked, it tries a step toward each of two points
	/// built by Projection from the opposite tile diagonals (slopes -0.75 and 0.75).
	/// </summary>
	private void Move() {
		Vector3 dest = Vector3.zero;
		bool moved = true;

		// Take next tile around
		if(!MoveToDest(dest)) {
			if(GlobalVars.Stage.GetMapValue(dest) == 0) {
				dest = this.transform.position;
			}
			// For a position (1,0), Projection returns (-0.5, 0.375), so dest2 is (0.5, 0.375), a
			// point on the line y=0.75x through the origin.
			Vector3 dest2 = this.transform.position + Projection(-this.transform.position,new Vector3(0.64f,-0.48f),new Vector3(0.64f,0.48f));
			Vector3 dest3 = this.transform.position + Projection(-this.transform.position,new Vector3(0.64f,0.48f),new Vector3(0.64f,-0.48f));

			moved = MoveToDest(dest2);
			// Because of short-circuit evaluation, the dest3 step is tried only when the dest2
			// step fails.
			moved = moved || MoveToDest(dest3);

			if(!moved) {
				dest = this.transform.position;
			}
		}
	}


	/// <summary>
	/// Takes one step of EnemySpeed/100 world units toward Dest, clamped per axis so it never
	/// overshoots. The step is kept only if the map cell under the new position is nonzero. Returns
	/// false when already at Dest or when the cell is blocked. With EnemySpeed 4, the step is 0.04
	/// per frame.
	/// </summary>
	private bool MoveToDest(Vector3 Dest) {
		float distx, disty,diststatic;
		bool moved = true;
		Vector3 MoveOffset;

		Vector3 Dist = Dest-this.transform.position;
		diststatic = Dist.magnitude;
		if(diststatic != 0) {
			MoveOffset = Dist*EnemySpeed/(100f*diststatic);
			distx = Mathf.Abs(Dist.x);
			if(distx < Mathf.Abs(MoveOffset.x)) {
				MoveOffset.x = Dist.x;
			}
			disty = Mathf.Abs(Dist.y);
			if(disty < Mathf.Abs(MoveOffset.y)) {
				MoveOffset.y = Dist.y;
			}
			// Déplacement
			Vector3 position = this.transform.localPosition + MoveOffset;
			// Converts the position to isometric tile indices for tiles 1.28 wide and 0.96 high.
			// (1.28, 0) gives tiley 1, tilex 1, and (0.64, 0.48) gives tiley 1, tilex 0.
			int tiley = (int)Mathf.Round(position.x/1.28f+position.y/0.96f);
			int tilex = (int)Mathf.Round(position.x/1.28f-position.y/0.96f);
			if(GlobalVars.Stage.GetMapValue(tiley, tilex) != 0) {
				this.transform.localPosition = position;
			} else {
				moved = false;
			}
		} else {
			moved = false;
		}
		return moved;
	}

	/// <summary>
	/// Intersects the line through the origin with Normal's slope and the line through Vector with
	/// Direction's slope. Only the two slopes are used, not the lengths.
	/// </summary>
	private Vector3 Projection(Vector3 Vector, Vector3 Normal, Vector3 Direction) {
		Vector3 Projected = Vector3.zero;
		float m1 = (Normal.y/Normal.x);
		float p1 = 0;
		float m2 = (Direction.y/Direction.x);
		float p2 = Vector.y-m2*Vector.x;
		Projected.x = (p2-p1)/(m1-m2);
		Projected.y = m1*Projected.x+p1;
		return Projected;
	}



	private void Play(string State) {
		Anim.Play(State);
	}

	/// <summary>
	/// Only Spitter, LavaTroll and BowSkel fire. Each spawns its projectile at the enemy's aim
	/// offset from GetCiblePos, parents it to the board and passes itself as the source.
	/// </summary>
	private void Shoot() {
		if(this.name == "Spitter") {
			GlobalVars.Stage.Fireball.Play();
			Object Obj=Resources.Load("Projectiles/Enemies/Poison");
			GameObject Go=Instantiate(Obj,this.transform.position+GetCiblePos(),Quaternion.identity) as GameObject;
			Transform BoardHolder = GlobalVars.Stage.GetBoardHolder();
			Go.transform.SetParent(BoardHolder);
			Go.GetComponent<MagicBall>().InitEnemy(new Vector3(0f,0.2f),this);
		} else if(this.name == "LavaTroll") {
			GlobalVars.Stage.Fireball.Play();
			Object Obj=Resources.Load("Projectiles/Enemies/LavaBall");
			GameObject Go=Instantiate(Obj,this.transform.position+GetCiblePos(),Quaternion.identity) as GameObject;
			Transform BoardHolder = GlobalVars.Stage.GetBoardHolder();
			Go.transform.SetParent(BoardHolder);
			Go.GetComponent<MagicBall>().InitEnemy(new Vector3(0f,0.2f),this);
		} else if(this.name == "BowSkel") {
			GlobalVars.Stage.Bow.Play();
			Object Obj=Resources.Load("Projectiles/Enemies/Arrow");
			GameObject Go=Instantiate(Obj,this.transform.position+GetCiblePos(),Quaternion.identity) as GameObject;
			Transform BoardHolder = GlobalVars.Stage.GetBoardHolder();
			Go.transform.SetParent(BoardHolder);
			Go.GetComponent<Arrow>().InitEnemy(new Vector3(0f,0.2f),this);
		}
	}

	/// <summary>
	/// Ends an attack, and Timer 1 starts the Cadence wait. Skeleton names and Diable play a sword
	/// sound, others a punch, picked from three clips because Range(0,3) excludes 3.
	/// </summary>
	private void AttackEnd() {
		Timer = 1;
		Attack = false;
		Hit = false;
		if(this.name == "SkeletKing" || this.name == "Skelet" || this.name == "FireSkelet" || this.name == "Diable" || this.name == "SkeletWarrior") {
			GlobalVars.Stage.Sword[UnityEngine.Random.Range (0, 3)].Play();
		} else {
			GlobalVars.Stage.Punch[UnityEngine.Random.Range (0, 3)].Play();
		}

		if(this.transform.position.y > 0) {
			Play("StopSE");
		} else {
			Play("StopNW");
		}
	}


	/// <summary>
	/// Ends a stagger like AttackEnd but without a sound, so a hit reaction is also followed by the
	/// cadence wait.
	/// </summary>
	private void HitEnd() {
		Timer = 1;
		Attack = false;
		Hit = false;

		if(this.transform.position.y > 0) {
			Play("StopSE");
		} else {
			Play("StopNW");
		}
	}

	/// <summary>
	/// Bosses-only phase actions. SkeletKing revives every dead enemy in the stage list. Dragon
	/// either moves or breathes fire. Diable revives the dead while Decompte is negative, which
	/// holds from its start value of -1, then decrements it.
	/// </summary>
	private void ExecuteAction() {
		if(Dead) {
			return;
		}

		if(this.name == "SkeletKing") {
			List<EnemyManager> MyEnemies = GlobalVars.Stage.GetEnemyList ();
			foreach(EnemyManager Enemy in MyEnemies) {
				if(Enemy.Dead) {
					Enemy.Resurrecte();
				}
			}
		} else if(this.name == "Dragon") {
			float Distmagn = this.transform.position.magnitude;
			if(Distmagn > DistAttack) {
				// Bouge
				Move();
				// Undoes Update's BossAction++ so the same threshold fires again on a later frame
				// until the dragon is in range.
				BossAction--;
			} else {
				// Lance
				GlobalVars.Stage.Fireball.Play();
				if(this.transform.position.y > 0) {
					Play("FireSE");
				} else {
					Play("FireNW");
				}
			}
		} else if(this.name == "Diable") {
			if(Decompte < 0) {
				List<EnemyManager> MyEnemies = GlobalVars.Stage.GetEnemyList ();
				foreach(EnemyManager Enemy in MyEnemies) {
					if(Enemy.Dead) {
						Enemy.Resurrecte();
					}
				}
			}
			Decompte--;
		}
	}

	/// <summary>
	/// Spawns the elite's spell at its own position and parents it to the board. The ball spells
	/// receive a null source enemy.
	/// </summary>
	private void Cast() {
		Transform BoardHolder = GlobalVars.Stage.GetBoardHolder();
		if(Special == "Ice ring") {
			Object Obj = Resources.Load("Projectiles/Sprite/IceRing");
			GameObject Go = Instantiate(Obj,this.transform.position,Quaternion.identity) as GameObject;
			Go.transform.SetParent(BoardHolder);

			if(!GlobalVars.Sprite.IsDead()) {
				if(Go.transform.position.magnitude < 0.7) {
					// The ring hits and freezes the hero only within 0.7 of the origin. Its damage
					// lies between 10*stage and 10*stage+3.
					float MinDmg = 10f*GlobalVars.CurrentStage;
					float MaxDmg = 3f+10f*GlobalVars.CurrentStage;
					float degats = UnityEngine.Random.Range(MinDmg,MaxDmg);
					GlobalVars.Sprite.Freeze(degats, GlobalVars.CurrentStage);
				}
			}

			GlobalVars.Stage.Fireball.Play();
		} else if(Special == "Fire Ball") {
			GlobalVars.Stage.Fireball.Play();
			Object Obj=Resources.Load("Projectiles/Sprite/FireBall");
			GameObject Go=Instantiate(Obj,this.transform.position,Quaternion.identity) as GameObject;
			Go.transform.SetParent(BoardHolder);
			Go.GetComponent<MagicBall>().InitEnemy(Vector3.zero, null);
		} else if(Special == "Ice Ball") {
			GlobalVars.Stage.Fireball.Play();
			Object Obj=Resources.Load("Projectiles/Sprite/IceBall");
			GameObject Go=Instantiate(Obj,this.transform.position,Quaternion.identity) as GameObject;
			Go.transform.SetParent(BoardHolder);
			Go.GetComponent<MagicBall>().InitEnemy(Vector3.zero, null);
		}
	}

	/// <summary>
	/// Revives a corpse in place. A level-up effect is parented to it, the shadow comes back, and
	/// Restart refills Life because Dead is cleared first.
	/// </summary>
	private void Resurrecte() {
		Object Obj = Resources.Load("Effect/LevelUp");
		GameObject Go = Instantiate(Obj,this.transform.position,Quaternion.identity) as GameObject;
		Go.transform.SetParent(this.transform);

		Shadow.SetActive(true);
		Dead = false;
		Restart();
	}

	/// <summary>
	/// Scales the inspector base stats by multiplying them, so it must run once per fresh clone.
	/// With player level 7 on stage 2, Level is min(7,5)=5, strength 12, DmgMin 2 becomes 5, DmgMax
	/// 3 becomes 11.25 and MaxLife is 500.
	/// </summary>
	public void Init(bool special) {
		Type = "Enemy";
		// Strips Unity's clone suffix so the name comparisons throughout this class match.
		this.name = this.name.Replace("(Clone)","");

		Level = Math.Min (GlobalVars.Sprite.GetLevel (), 2*GlobalVars.CurrentStage+1);
		EnemyStrengh = 2+2*Level;
		DmgMin = DmgMin*0.5f*Level;
		DmgMax = DmgMax*0.75f*Level;
		MaxLife = EnemyLife*Level;
		Life = MaxLife;

		if(this.name == "BeetleQueen" || this.name == "SkeletKing" || this.name == "Dragon" || this.name ==  "Diable") {
			Boss = 2;
			if(this.name == "BeetleQueen") {
				Special = "Poison";
				SpecialDesc = "Throws poisoned balls";
				MagicType = "Poison";
				AuraName = "GreenCircle";
			} else if(this.name == "SkeletKing") {
				SpecialDesc = "Resurects Skeletons";
				AuraName = "RedStar";
			} else if(this.name == "Dragon") {
				SpecialDesc = "All magic immunity";
				MagicType = "Fire";
				AuraName = "YellowCircle";
			} else if(this.name == "Diable") {
				Special = "Vampire";
				SpecialDesc = "Life leech - Fire immunity";
				AuraType = 6;
				AuraName = "RedCircle";
			}
			// Bosses get the larger strength percent: level 5 gives 36.
			EnemyStrengh = 6+6*Level;
			Object Obj = Resources.Load("Effect/" + AuraName);
			Aura = Instantiate(Obj,Vector3.zero,Quaternion.identity) as GameObject;
			Aura.transform.SetParent(this.transform,false);
		} else if(special) {
			// Elites are 1.3 times bigger, deal triple damage and have eight times the life, so
			// 500 becomes 4000. Range(0,7) then picks one of seven powers, from 0 to 6.
			Boss = 1;
			Scale = 1.3f;
			this.transform.localScale = new Vector3(Scale, Scale);
			DmgMin = 3f*DmgMin;
			DmgMax = 3f*DmgMax;
			MaxLife = 8f*MaxLife;
			Life = MaxLife;

			AuraType = UnityEngine.Random.Range(0, 7);
			if(AuraType == 0) {
				DmgMin = 2f*DmgMin;
				DmgMax = 2f*DmgMax;
				Special = "Brutal";
				SpecialDesc = "Extra damages";
				AuraName = "YellowCircle";
			} else if(AuraType == 1) {
				Cadence = 15;
				EnemySpeed = 10f;
				Special = "Very fast";
				SpecialDesc = "Very fast";
				AuraName = "RedCircle";
			} else if(AuraType == 2) {
				// Extra Health doubles life again after the elite boost, so 4000 becomes 8000.
				MaxLife = 2f*MaxLife;
				Life = MaxLife;
				Special = "Extra Health";
				SpecialDesc = "Extra Health";
				AuraName = "RedBubbles";
			} else if(AuraType == 3) {
				Special = "Electrified";
				SpecialDesc = "Electrified";
				AuraName = "Lightning";
			} else if(AuraType == 4) {
				int newspeciale = UnityEngine.Random.Range(0, 3);
				if(newspeciale == 0) {
					Special = "Fire Ball";
					SpecialDesc = "Throws Fireballs";
					AuraName = "Fire";
				} else if(newspeciale == 1) {
					Special = "Ice Ball";
					SpecialDesc = "Throws Iceballs";
					AuraName = "BlueCircle";
				} else {
					Special = "Ice ring";
					SpecialDesc = "Ice ring";
					AuraName = "BlueCircle";
				}
			} else if(AuraType == 5) {
				int elem = UnityEngine.Random.Range(0, 3);
				if(elem == 0) {
					MagicType = "Fire";
					Special = "Fire damages";
					SpecialDesc = "Gives fire damages";
					AuraName = "Fire";
				} else if(elem == 1) {
					MagicType = "Ice";
					Special = "Ice damages";
					SpecialDesc = "Gives ice damages";
					AuraName = "BlueCircle";
				} else {
					MagicType = "Poison";
					Special = "Poison damages";
					SpecialDesc = "Gives poison damages";
					AuraName = "GreenCircle";
				}
			} else if(AuraType == 6) {
				Special = "Vampire";
				SpecialDesc = "Life leech";
				AuraName = "RedCircle";
			}
			
			Object Obj = Resources.Load("Effect/" + AuraName);
			Aura = Instantiate(Obj,Vector3.zero,Quaternion.identity) as GameObject;
			Aura.transform.SetParent(this.transform,false);
		} else if(this.name == "IceDaemon") { 
			SpecialDesc = "Ice immunity";
		} else if(this.name == "LavaTroll" || this.name == "FireSkelet" || this.name == "Daemon") { 
			SpecialDesc = "Fire immunity";
		} else if(this.name == "Bat") { 
			SpecialDesc = "Lightning immunity";
		} else if(this.name == "Ghost" || this.name == "Shadow") { 
			SpecialDesc = "Physical attacks resistance";
		}
	}

	/// <summary>
	/// Refills Life only for living enemies, then returns to idle with the cadence cleared.
	/// </summary>
	public void Restart() {
		if(!Dead) {
			Life = MaxLife;
		}

		Hit = false;
		Attack = false;
		Timer = 0;
		Play("StopSE");
	}

	/// <summary>
	/// Deals one melee hit to the player if the enemy is still within DistAttack of the origin when
	/// it runs. Fire adds 2*Level and Ice adds 1.5*Level. Vampires heal 5% of MaxLife per strike,
	/// capped at MaxLife.
	/// </summary>
	public void Strike() {
		if(GlobalVars.Pause > 0) {
			return;
		}

		float Distmagn = this.transform.position.magnitude;
		if(Distmagn <= DistAttack) {
			if(!GlobalVars.Sprite.IsDead()) {
				float bonusmagic = 0;
				if(MagicType == "Fire") {
					bonusmagic = 2f*Level;
				} else if(MagicType == "Ice") {
					bonusmagic = 1.5f*Level;
				}
				float damages = CalculDegats()+bonusmagic;
				if(AuraType == 6) {
					Life = Mathf.Min(Life+MaxLife*0.05f, MaxLife);
				}
				GlobalVars.Sprite.Touched(damages, this, MagicType);
			}
		}
	}

	public bool IsDead() {
		return Dead;
	}

	public int GetLevel() {
		return Level;
	}

	public float GetMaxLife() {
		return MaxLife;
	}

	public float GetLife() {
		return Life;
	}

	public string GetDesc() {
		return SpecialDesc;
	}

	public Bounds GetBounds() {
		return this.GetComponent<BoxCollider2D>().bounds;
	}

	public void SetPath(string path) {
		Path = path;
	}

	public Vector3 GetCiblePos() {
		Vector3 Offset = new Vector3(0,0.2f);
		if(this.name == "Beetle" || this.name == "Spitter" || this.name == "Bat" || this.name == "Scorpion" || this.name == "Snake") { 
			Offset = Vector3.zero;
		}
		return Offset;
	}

	/// <summary>
	/// Rolls uniformly between DmgMin and DmgMax, applies EnemyStrengh as a percent to (1+roll),
	/// then subtracts 1. A roll of 10 with strength 12 gives 1.12*11-1 = 11.32.
	/// </summary>
	public float CalculDegats() {
		float damages = 0;
		float bonus = 0;
		damages = DmgMin+(DmgMax-DmgMin)*UnityEngine.Random.value;

		// Calcul bonus force
		bonus = (1+EnemyStrengh/100)*(1+damages)-1;
		return bonus;
	}
	
	/// <summary>
	/// Applies a player hit of degats with element type. Returns false when the hit is ignored or
	/// dodged, and true otherwise, including a freeze or a repeated lightning hit.
	/// </summary>
	public bool Touched(float degats, string type="", bool magic=false) {
		if(GlobalVars.Pause > 0) {
			return false;
		}
		if(Dead) {
			return false;
		}

		int rand;
		Object Obj;
		Vector3 Offset = new Vector3(0f,0.2f);
		Vector3 Flip = new Vector3(-1f,1f);

		if(this.name == "Beetle" || this.name == "Spitter" || this.name == "Bat" || this.name == "Scorpion" || this.name == "Snake") { 
			Offset = Vector3.zero;
		}

		// Lightning Aura
		rand = UnityEngine.Random.Range(0, Mathf.FloorToInt(5-Level/2));
		if(AuraType == 3 && rand == 0) {
			Obj=Resources.Load("Projectiles/Sprite/Lightning");
			GameObject Go=Instantiate(Obj,this.transform.position,Quaternion.identity) as GameObject;
			Go.transform.SetParent(GlobalVars.Stage.GetBoardHolder());
			Go.GetComponent<Lightning>().InitEnemy(new Vector3(0f,0f));
			GlobalVars.Stage.Electricity.Play();
		}

		// The dragon drops every hit's element and makes every magic hit miss.
		if(this.name == "Dragon") {
			type = "";
			if(magic == true) {
				Obj=Resources.Load("Effect/Missed");
				GameObject Go=Instantiate(Obj,Offset,Quaternion.identity) as GameObject;
				Go.transform.SetParent(this.transform,false);
				if(this.transform.localScale == Flip) {
					Go.transform.localScale = Flip;
				}
				return false;
			}
		} else if(this.name == "IceDaemon" && type == "Ice") {
			type = "";
		} else if(type == "Fire") {
			if(this.name == "LavaTroll" || this.name == "FireSkelet" || this.name == "Daemon" || this.name ==  "Diable") { 
				type = "";
				if(magic == true) {
					Obj=Resources.Load("Effect/Missed");
					GameObject Go=Instantiate(Obj,Offset,Quaternion.identity) as GameObject;
					Go.transform.SetParent(this.transform,false);
					if(this.transform.localScale == Flip) {
						Go.transform.localScale = Flip;
					}
					return false;
				}
			}
		}

		// Freeze chance is 1 in (4 - player level + enemy level), so player 5 against enemy 5
		// gives 1 in 4. A freeze then deals the damage in place of the normal path.
		rand = UnityEngine.Random.Range(0, Mathf.FloorToInt(4-GlobalVars.Sprite.GetLevel()+Level));
		if(Ice == 0 && type == "Ice" && rand == 0) {
			Freeze(degats, GlobalVars.Sprite.GetLevel());
			return true;
		}

		if(type == "Lightning") {
			if(this.name == "Bat") {
				Obj=Resources.Load("Effect/Missed");
				GameObject Go=Instantiate(Obj,Offset,Quaternion.identity) as GameObject;
				Go.transform.SetParent(this.transform,false);
				if(this.transform.localScale == Flip) {
					Go.transform.localScale = Flip;
				}
				return false;
			}
			if(Lightning == 0) {
				Lightning++;
			} else {
				return true;
			}
		}

		// Ghost and Shadow dodge 75% of non-magic hits whose type is not Fire, Ice or Choc.
		if(!magic && type != "Fire" && type != "Ice" && type != "Choc") {
			if(this.name == "Ghost" || this.name == "Shadow") {
				if(UnityEngine.Random.value < 0.75f) {
					Obj=Resources.Load("Effect/Missed");
					GameObject Go=Instantiate(Obj,Offset,Quaternion.identity) as GameObject;
					Go.transform.SetParent(this.transform,false);
					if(this.transform.localScale == Flip) {
						Go.transform.localScale = Flip;
					}
					return false;
				}
			}
		}

		// Life floors at 0, so Dying runs only once; later calls return early because Dead is set.
		Life = Math.Max(0,Life-degats);
		if(Life == 0) {
			Dying();
		} else if(Ice == 0) {
			Riposte = true;
			if(type == "Ice") {
				Obj=Resources.Load("Effect/Ice");
				GameObject Go=Instantiate(Obj,Offset,Quaternion.identity) as GameObject;
				Go.transform.SetParent(this.transform,false);
			} else if(type == "Fire") {
				Obj=Resources.Load("Effect/Explosion");
				GameObject Go=Instantiate(Obj,Offset,Quaternion.identity) as GameObject;
				Go.transform.SetParent(this.transform,false);
			}
			if(type == "Choc") {
				Obj=Resources.Load("Effect/Choc");
				GameObject Go=Instantiate(Obj,Offset,Quaternion.identity) as GameObject;
				Go.transform.SetParent(this.transform,false);
			}
			// A stagger is guaranteed for non-magic Choc hits or Fort hits, and is otherwise 1 in
			// 4. It only starts when the enemy is neither attacking nor already staggered.
			if((type == "Choc" && magic == false) || type == "Fort" || UnityEngine.Random.Range(0, 4) == 0) {
				if(!Attack && !Hit) {
					Attack = false;
					Hit = true;
					if(this.transform.position.y > 0) {
						Play("HitSE");
					} else {
						Play("HitNW");
					}
				}
			}
		}
	
		return true;
	}
	
	/// <summary>
	/// Damages the enemy and freezes it for 48+6*max(level-Level,1) frames. Level 5 against an
	/// enemy of level 2 gives 66 frames. A running freeze is not extended, and IceDaemon is immune.
	/// </summary>
	public void Freeze(float Degats, int level) {
		if(GlobalVars.Pause > 0) {
			return;
		}
		if(Dead) {
			return;
		}
		if(this.name == "IceDaemon") {
			return;
		}

		Life = Math.Max(0,Life-Degats);
		if(Life == 0) {
			Dying();
		} else if(Ice == 0) {
			Ice = 48+6*Math.Max(level-Level,1);
		}
	}

	/// <summary>
	/// Puts the corpse on the Floors layer beneath living sprites and resets Timer to start
	/// Update's fade. It then grants experience equal to Level, updates the kill counters and drops
	/// an object whose tier equals Boss.
	/// </summary>
	private void Dying() {
		Renderer.sortingLayerName = "Floors";
		Renderer.sortingOrder = 9;
		Shadow.GetComponent<SpriteRenderer>().sortingLayerName = "Floors";
		Shadow.GetComponent<SpriteRenderer>().sortingOrder = 8;

		Play("Dead");
		Dead = true;
		Timer = 0;
		GlobalVars.Sprite.AddExp(Level);
		GlobalVars.Killed++;
		GlobalVars.TotalKilled++;
		// The tutorial is shown after the third kill and hidden after the sixth.
		if(GlobalVars.Killed > 2) {
			GlobalVars.GameUI.ShowTuto(1);
		}
		if(GlobalVars.Killed > 5) {
			GlobalVars.GameUI.HideTuto(1);
		}

		if(GlobalVars.TotalKilled >= 1000) {
			GlobalVars.Stage.UnlockAchievement("Butcher");
		}

		// Boss dead
		if(Boss == 2) {
			GlobalVars.Boss++;
			// TotalBoss keeps the highest boss-kill count reached.
			GlobalVars.TotalBoss = Math.Max(GlobalVars.TotalBoss, GlobalVars.Boss);
			GlobalVars.Stage.DropObject(this.transform.position, 2);
			GlobalVars.Stage.AddEndStage();
			if(this.name == "BeetleQueen") {
				GlobalVars.Stage.UnlockAchievement("Insecticide");
			} else if(this.name ==  "Diable") {
				GlobalVars.Stage.UnlockAchievement("Daemon Lord");
			}
		} else if(Boss == 1) {
			GlobalVars.Stage.DropObject(this.transform.position, 1);
		} else {
			GlobalVars.Stage.DropObject(this.transform.position, 0);
		}
	}

	/// <summary>
	/// Stores the already-scaled stats so Load can rebuild the enemy without rerunning Init. Life,
	/// Ice and Timer are not stored.
	/// </summary>
	public EnemyDatas Save() {
		EnemyDatas EnemySave = new EnemyDatas();
		EnemySave.Path = Path;
		EnemySave.PosX = this.transform.localPosition.x;
		EnemySave.PosY = this.transform.localPosition.y;
		EnemySave.Level = Level;
		EnemySave.AuraType = AuraType;
		EnemySave.AuraName = AuraName;
		EnemySave.Dead = Dead;
		EnemySave.Boss = Boss;
		EnemySave.Special = Special;
		EnemySave.SpecialDesc = SpecialDesc;
		EnemySave.DmgMin = DmgMin;
		EnemySave.DmgMax = DmgMax;
		EnemySave.Cadence = Cadence;
		EnemySave.EnemySpeed = EnemySpeed;
		EnemySave.MaxLife = MaxLife;
		EnemySave.EnemyStrengh = EnemyStrengh;
		
		return EnemySave;
	}

	/// <summary>
	/// Restores a saved enemy in place of Init. Because the saved stats are already scaled, nothing
	/// is multiplied again.
	/// </summary>
	public void Load(EnemyDatas Enemy) {
		Type = "Enemy";

		Path = Enemy.Path;
		float posX = Enemy.PosX;
		float posY = Enemy.PosY;
		Level = Enemy.Level;
		AuraType = Enemy.AuraType;
		AuraName = Enemy.AuraName;
		Dead = Enemy.Dead;
		Boss = Enemy.Boss;
		Special = Enemy.Special;
		SpecialDesc = Enemy.SpecialDesc;
		DmgMin = Enemy.DmgMin;
		DmgMax = Enemy.DmgMax;
		Cadence = Enemy.Cadence;
		EnemySpeed = Enemy.EnemySpeed;
		MaxLife = Enemy.MaxLife;
		EnemyStrengh = Enemy.EnemyStrengh;

		this.transform.localPosition = new Vector3(posX, posY);
		this.name = this.name.Replace("(Clone)","");

		if(Boss == 1) {
			Scale = 1.3f;
			this.transform.localScale = new Vector3(Scale, Scale);
		}

		// Aura1 to Aura4 are mapped to effect names, and the four bosses always get their fixed
		// aura whatever was stored.
		if(AuraName != "") {
			// Evolutions
			if(AuraName == "Aura1") {
				AuraName = "BlueCircle";
			} else if(AuraName == "Aura2") {
				AuraName = "RedCircle";
			} else if(AuraName == "Aura3") {
				AuraName = "YellowCircle";
			} else if(AuraName == "Aura4") {
				AuraName = "BlueCircle";
			}

			if(this.name == "BeetleQueen") {
				AuraName = "GreenCircle";
			} else if(this.name == "SkeletKing") {
				AuraName = "RedStar";
			} else if(this.name == "Dragon") {
				AuraName = "YellowCircle";
			} else if(this.name == "Diable") {
				AuraName = "RedCircle";
			}

			Object Obj = Resources.Load("Effect/" + AuraName);
			Aura = Instantiate(Obj,Vector3.zero,Quaternion.identity) as GameObject;
			Aura.transform.SetParent(this.transform,false);
		}

		// Living enemies reload at full health because Life is not saved, while corpses keep 0.
		if(!Dead) {
			Life = MaxLife;
		}
	}
}
