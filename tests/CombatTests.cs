using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Fighting, level-up, skills, potions, chests, loot and achievements in the Game scene.</summary>
public class CombatTests : Play
{
	/// <summary>A new game of that class at the camp; the hero's body gets the AnimManager that the missing prefab holds.</summary>
	static PlayerManager NewGame(string classe)
	{
		GlobalVars.Classe = classe;
		GlobalVars.Load = false;
		GlobalVars.Pause = 0;
		GlobalVars.Killed = GlobalVars.Dead = GlobalVars.Chests = GlobalVars.Objects = 0;
		Start("Game");
		Run("frames 2", "add " + classe + "(Clone)/Chest AnimManager");
		return GlobalVars.Sprite;
	}

	static string Hero { get { return GlobalVars.Classe + "(Clone)/Chest"; } }

	/// <summary>The first enemy of the stage, put at x, y (the hero stands at the origin).</summary>
	static EnemyManager Enemy(float x, float y, int index = 0)
	{
		EnemyManager e = GlobalVars.Stage.GetEnemyList()[index];
		e.transform.position = new Vector3(x, y);
		return e;
	}

	static string State { get { return Obj(Hero).GetComponent<Animator>().state; } }

	static string Tap(Vector3 p) { return FormattableString("click {0} {1}", p.x, p.y); }
	static string FormattableString(string f, params object[] a) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, f, a); }

	[Fact]
	public void WarriorStrikesAndKillsAnEnemyThatGivesExperienceAndLoot()
	{
		PlayerManager hero = NewGame("Warrior");
		EnemyManager enemy = Enemy(0.3f, -0.3f);
		int drops = GlobalVars.Stage.GetDroppedList().Count;

		Run("click 0.3 -0.3", "frames 1");
		Assert.Same(enemy, hero.GetCible());
		Assert.Equal("AttackSE1", State);

		float life = enemy.GetLife();
		Run("send " + Hero + " Strike", "send " + Hero + " AttackEnd");
		float damage = life - enemy.GetLife();
		Assert.InRange(damage, hero.GetDegatsMin(), hero.GetDegatsMax());
		Assert.Equal("StopSE1", State);

		for (int i = 0; i < 2000 && !enemy.IsDead(); i++)
			Run("send " + Hero + " Strike");
		Assert.True(enemy.IsDead());
		Assert.Equal(1, GlobalVars.Killed);
		Assert.Equal(10, hero.GetExperience());
		Assert.True(GlobalVars.Stage.GetDroppedList().Count > drops);
	}

	[Fact]
	public void EnemyChasesStrikesAndKillsTheHeroWhoRestartsTheStage()
	{
		PlayerManager hero = NewGame("Warrior");
		EnemyManager enemy = Enemy(1.0f, -0.6f);
		float far = enemy.transform.position.magnitude;

		Run("frames 5");
		Assert.True(enemy.transform.position.magnitude < far);
		Run("frames 20");
		Assert.StartsWith("Attack", enemy.GetComponent<Animator>().state);

		string path = "Board/" + enemy.name;
		for (int i = 0; i < 1000 && !hero.IsDead(); i++)
			Run("send " + path + " Strike", "send " + path + " AttackEnd");
		Assert.True(hero.IsDead());
		Assert.Equal(1, GlobalVars.Dead);
		Assert.Equal("Dead1", State);

		Run("frames 61");
		Assert.False(hero.IsDead());
		Assert.Equal(hero.MaxLife, hero.GetLife());
	}

	[Fact]
	public void ArcherShootsAnArrowThatFliesAndHits()
	{
		PlayerManager hero = NewGame("Archer");
		EnemyManager enemy = Enemy(2.0f, -1.0f);
		Run("click 2 -1", "frames 1");
		Assert.Equal("AttackSE1", State);

		float life = enemy.GetLife();
		Run("send " + Hero + " Shoot");
		Assert.NotNull(Obj("Board/Arrow(Clone)"));
		Vector3 start = Obj("Board/Arrow(Clone)").transform.position;
		Run("frames 1");
		Assert.NotEqual(start, Obj("Board/Arrow(Clone)").transform.position);
		Run("frames 10");
		Assert.Null(Obj("Board/Arrow(Clone)"));
		Assert.True(enemy.GetLife() < life);
	}

	[Fact]
	public void WizardThrowsFireBallsAndLightningThatTravelAndHit()
	{
		PlayerManager hero = NewGame("Wizard");
		EnemyManager enemy = Enemy(2.0f, -1.0f);
		hero.Activate(0);
		float mana = hero.GetMana();
		Run("click 2 -1", "frames 1");
		Assert.Equal("MagicSE1", State);
		Assert.InRange(mana - hero.GetMana(), 5.4f, 5.5f);

		float life = enemy.GetLife();
		Run("send " + Hero + " Cast");
		Vector3 start = Obj("Board/FireBall(Clone)").transform.position;
		Run("frames 1");
		Assert.NotEqual(start, Obj("Board/FireBall(Clone)").transform.position);
		Run("frames 15");
		Assert.Null(Obj("Board/FireBall(Clone)"));
		Assert.True(enemy.GetLife() < life);
		Run("send " + Hero + " MagicEnd", "frames 20");

		hero.AddMagicPoints();
		hero.AddSpellPoint(4);
		hero.Activate(4);
		Run("frames 1");
		life = enemy.GetLife();
		Run("send " + Hero + " Cast");
		Assert.Equal(8, GlobalVars.Stage.GetBoardHolder().Cast<Transform>().Count(t => t.name == "Lightning(Clone)"));
		Run("frames 30");
		Assert.True(enemy.GetLife() < life);
	}
}
