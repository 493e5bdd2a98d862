/*
 * Runs a chest. Init or Load sets its size and facing, and Action opens it, plays one of two
 * sounds and rolls the contents: a trap or one item for small chests, and for big ones a magic
 * potion, three stat potions or three items. Every drop is created under the stage's board holder
 * and registered through AddDroppedObj. Save and Load carry name, local position, direction, open
 * flag and size through ChestDatas, and Load replays the open animation without rerolling.
 */
using UnityEngine;
using System;

public class ChestManager : Sprite
{
	/// <summary>
	/// Small for chest type 0, Big for any other value. The empty default takes the big branches in
	/// Action and DropObject.
	/// </summary>
	string Size = string.Empty;
	bool Open;
	/// <summary>
	/// Doubles as the x scale, so -1 mirrors the sprite. A small chest's single drop lands to the
	/// right only when it is -1.
	/// </summary>
	int Dir;

	public void Init (int ChestType, int Direction)
	{
		Type = "Chest";
		if (ChestType == 0)
			Size = "Small";
		else
			Size = "Big";
		Dir = Direction;
		transform.localScale = new Vector3 (Dir, 1);
	}
	public Rect GetBounds ()
	{
		Bounds bnd = GetComponent<Renderer>().bounds;
		Rect bounds = new Rect(bnd.min, bnd.max - bnd.min);
		return bounds;
	}

	public override void Action ()
	{
		OpenChest ();
		// Integer Range excludes the max, so this picks sound 0 or 1.
		GlobalVars.Stage.Chest[UnityEngine.Random.Range (0, 2)].Play ();
		int chance = 0;
		float PosX = transform.position.x;
		float PosY = transform.position.y;

		if (Size == "Small")
		{
			// 0 to 9: a 0 springs a trap (1 in 10), and the rest drop one item.
			chance = UnityEngine.Random.Range (0, 10);
			if (chance == 0)
				Trap ();
			else if (Dir == -1)
				DropObject (PosX + 0.2f, PosY - 0.2f);
			else
				DropObject (PosX - 0.2f, PosY - 0.2f);
		}
		else
		{
			// 0 to 7: 0 gives a magic potion, 1 gives three stat potions, and 2 to 7 give three
			// items, all at the same three offsets.
			chance = UnityEngine.Random.Range (0, 8);
			if (chance == 0)
				DropPotion (0, PosX - 0.2f, PosY - 0.2f);
			else if (chance == 1)
			{
				DropPotion (1, PosX - 0.2f, PosY - 0.2f);
				DropPotion (1, PosX - 0.3f, PosY - 0.05f);
				DropPotion (1, PosX, PosY - 0.27f);
			}
			else
			{
				DropObject (PosX - 0.2f, PosY - 0.2f);
				DropObject (PosX - 0.3f, PosY - 0.05f);
				DropObject (PosX, PosY - 0.27f);
			}
		}
	}

	public void Trap ()
	{
		Transform Board = GlobalVars.Stage.GetBoardHolder ();
		GameObject projectile;
		// 8 or 9 fires lightning (2 in 10), 5 to 7 an ice ring (3 in 10), and 0 to 4 a fireball (5
		// in 10).
		int roll = UnityEngine.Random.Range (0, 10);

		if (roll > 7)
		{
			for (int i = 0; i < 8; ++i)
			{
				// Eight unit vectors 45 degrees apart, with i = 2 giving about (0, 1). Each bolt
				// starts 0.2 out along its own direction.
				Vector3 dir = new Vector3 ((float)Math.Cos (i * Math.PI / 4), (float)Math.Sin (i * Math.PI / 4));
				projectile = Instantiate (Resources.Load ("Projectiles/Sprite/Lightning"), gameObject.transform.position + 0.2f * dir, Quaternion.identity) as GameObject;
				projectile.transform.SetParent (Board);
				projectile.GetComponent <Lightning>().InitEnemy (dir);
			}
			GlobalVars.Stage.Electricity.Play ();
		}
		else if (roll > 4)
		{
			projectile = Instantiate (Resources.Load ("Projectiles/Sprite/IceRing"), gameObject.transform.position, Quaternion.identity) as GameObject;
			projectile.transform.SetParent (Board);
			if (!GlobalVars.Sprite.IsDead ())
			{
				// Freezes only when the ring is within 0.7 of the world origin, where the hero
				// stands.
				if (projectile.transform.position.magnitude < 0.7)
				{
					// The damage lies between 10*stage and 10*stage+3. At stage 2 that is 20
					// to 23.
					float min = 10 * GlobalVars.CurrentStage;
					float max = 3 + 10 * GlobalVars.CurrentStage;
					float damage = UnityEngine.Random.Range (min, max);
					GlobalVars.Sprite.Freeze (damage, GlobalVars.CurrentStage);
				}
			}
		}
		else
		{
			GlobalVars.Stage.Fireball.Play ();
			projectile = Instantiate (Resources.Load ("Projectiles/Sprite/FireBall"), gameObject.transform.position, Quaternion.identity) as GameObject;
			projectile.transform.SetParent (Board);
			projectile.GetComponent <MagicBall>().InitEnemy (Vector3.zero, null);
		}
	}

	public void DropPotion (int Type, float PosX, float PosY)
	{
		Vector3 spawn = new Vector3 (PosX, PosY);
		string Path = string.Empty;
		string Slot = string.Empty;
		Dropped dropped;
		Transform Board = GlobalVars.Stage.GetBoardHolder ();
		// Grade runs from 1 to CurrentStage / 4. Stage 9 gives Range(1, 3), so 1 or 2, and stages
		// below 4 give Range(1, 1), which returns 1.
		int grade = UnityEngine.Random.Range (1, ((GlobalVars.CurrentStage / 4) + 1));

		if (Type == 0)
		{
			Path = "Game/PotionMagic";
			Slot = "PotionMagic";
		}
		else
		{
			Path = "Game/PotionCarac";
			Slot = "PotionCarac";
		}
		// Any exception while loading, spawning or initializing is caught. The path is logged and
		// no potion is added.
		try
		{
			dropped = (Instantiate (Resources.Load (Path), spawn, Quaternion.identity) as GameObject).GetComponent<Dropped>();
			dropped.transform.SetParent (Board);
			dropped.Init (grade, 0, 1, Slot);
			GlobalVars.Stage.AddDroppedObj (dropped);
		}
		catch (Exception)
		{
			Debug.LogError (Path);
		}
	}
	public void DropObject (float PosX, float PosY)
	{
		Vector3 spawn = new Vector3 (PosX, PosY);
		Dropped dropped;
		string Path = string.Empty;
		string Slot = string.Empty;
		int grade = UnityEngine.Random.Range (1, (GlobalVars.CurrentStage / 4) + 1);
		Transform Board = GlobalVars.Stage.GetBoardHolder ();
		int rare = 0;
		int equipNb;

		// Warriors roll 0 to 6, which reaches shields and axes. Other classes roll 0 to 4.
		if (GlobalVars.Sprite.Classe == "Warrior")
			equipNb = UnityEngine.Random.Range (0, 7);
		else
			equipNb = UnityEngine.Random.Range (0, 5);

		if (Size == "Small")
		{
			// Small chest: 0 gives tier 2 (1 in 10) and 1 to 3 give tier 1. Otherwise the tier is
			// 1 only for a necklace, else 0.
			rare = UnityEngine.Random.Range (0, 10);
			if (rare == 0)
				rare = 2;
			else if (rare < 4)
				rare = 1;
			else if (equipNb == 3)
				rare = 1;
			else
				rare = 0;
		}
		else
		{
			// A big chest never gives tier 0: 0 to 3 gives tier 2 (4 in 10), and the rest give
			// tier 1.
			rare = UnityEngine.Random.Range (0, 10);
			if (rare < 4)
				rare = 2;
			else
				rare = 1;
		}
		// The roll 1..20 maps to aspect 1..5 with odds 6, 6, 3, 3 and 2 out of 20.
		int aspect = UnityEngine.Random.Range (0, 20) + 1;
		if (aspect <= 6)
			aspect = 1;
		else if (aspect <= 12)
			aspect = 2;
		else if (aspect <= 15)
			aspect = 3;
		else if (aspect <= 18)
			aspect = 4;
		else if (aspect <= 20)
			aspect = 5;

		// Sprite index within the folder. Tier 1 with aspect 3 gives sprite 8. The folder needs at
		// least 5*tier+aspect+1 sprites.
		int nb = ((5 * rare) + aspect);
		if (equipNb == 0)
		{
			Path = "Equipements/Armors";
			Slot = "Armor";
		}
		else if (equipNb == 1)
		{
			Path = "Equipements/Boots";
			Slot = "Boots";
		}
		else if (equipNb == 2)
		{
			Path = "Equipements/Helmets";
			Slot = "Helmet";
		}
		else if (equipNb == 3)
		{
			Path = "Equipements/Necklaces";
			Slot = "Necklace";
		}
		else if (equipNb == 4)
		{
			if (GlobalVars.Sprite.Classe == "Warrior")
			{
				Path = "Equipements/Swords";
				Slot = "Sword";
			}
			else if (GlobalVars.Sprite.Classe == "Archer")
			{
				Path = "Equipements/Bows";
				Slot = "Bow";
			}
			else if (GlobalVars.Sprite.Classe == "Wizard")
			{
				Path = "Equipements/Staffs";
				Slot = "Staff";
			}
		}
		else if (equipNb == 5)
		{
			Path = "Equipements/Shields";
			Slot = "Shield";
		}
		else if (equipNb == 6)
		{
			Path = "Equipements/Axes";
			Slot = "Axe";
			// Added after nb is computed, so it changes only the aspect passed to Init, not the
			// sprite picked.
			aspect += 6;

		}
		try
		{
			// An nb past the end of the folder throws before any object is made, and the catch
			// below logs the path.
			UnityEngine.Object[] sprites = Resources.LoadAll (Path);
			UnityEngine.Sprite DropSprite = sprites [nb] as UnityEngine.Sprite;
			GameObject newWear = new GameObject ();
			SpriteRenderer spriteRenderer = newWear.AddComponent<SpriteRenderer> ();
			spriteRenderer.sprite = DropSprite;
			spriteRenderer.sortingLayerName = "Floors";
			spriteRenderer.sortingOrder = 10;
			if (Slot == "Armor")
				dropped = newWear.AddComponent<Armor> ();
			else if (Slot == "Boots")
				dropped = newWear.AddComponent<Boots> ();
			else if (Slot == "Helmet")
				dropped = newWear.AddComponent<Helmet> ();
			else if (Slot == "Necklace")
				dropped = newWear.AddComponent<Necklace> ();
			else if (Slot == "Shield")
				dropped = newWear.AddComponent<Shield> ();
			else
				dropped = newWear.AddComponent<Arme> ();

			dropped.transform.position = spawn;
			dropped.transform.SetParent (Board);
			dropped.GetComponent<Dropped> ().Init (grade, rare, aspect, Slot);
			GlobalVars.Stage.AddDroppedObj (dropped);
		}
		catch (Exception)
		{
			Debug.LogError (Path);
		}
	}

	public void OpenChest ()
	{
		Open = true;
		Animator anim = GetComponent<Animator> ();
		anim.Play ("Open");
	}
	public bool IsOpen ()
	{
		return (Open);
	}

	public ChestDatas Save ()
	{
		ChestDatas data = new ChestDatas ();
		
		data.Path = gameObject.name;
		data.PosX = transform.localPosition.x;
		data.PosY = transform.localPosition.y;
		data.Dir = Dir;
		data.IsOpen = Open;
		data.Size = Size;

		return (data);
	}
	public void Load (ChestDatas Chest)
	{
		Type = "Chest";
		gameObject.name = Chest.Path;
		float posx = Chest.PosX;
		float posy = Chest.PosY;

		transform.localScale = new Vector3 (Chest.Dir, 1);
		transform.localPosition = new Vector3 (posx, posy);
		Dir = Chest.Dir;
		Open = Chest.IsOpen;
		Size = Chest.Size;
		// Only the animation is replayed. Action is not called, so a saved open chest drops
		// nothing again.
		if (Open)
			OpenChest ();
	}
}
/// <summary>
/// Flat copy of the chest state that Save fills and Load reads back, field for field.
/// </summary>
[Serializable]
public class ChestDatas
{
	public string Path;
	public string Size;
	public float PosX;
	public float PosY;
	public int Dir;
	public bool IsOpen;
}
