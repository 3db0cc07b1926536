using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RewardTests
{
	static GetRewardScript box { get { return Play.get<GetRewardScript>("Box"); } }
	// A dropped object: active ones only (the bag keeps inactive copies of its items).
	static GameObject drop(string name, int k = 0)
	{
		foreach (GameObject go in Host.Objects) if (go.name == name && go.activeInHierarchy && k-- == 0) return go;
		return null;
	}
	static List<string> rpcs { get { return Play.get<PhotonView>("Box").m_sent; } }

	// The sixth reward of the counter cycle is the box's own reward, thrown and sent to the peers.
	[Fact]
	public void GetRewardDropsByTheCounter()
	{
		Play.start();
		PlayerPrefs.SetInt("rewardCount", 5);
		box.GetReward();
		Host.Step();
		Assert.Equal(6, PlayerPrefs.GetInt("rewardCount"));
		Assert.NotNull(drop("lgrSword1").GetComponent<Rigidbody2D>());
		Assert.Equal(new[] { "putReward" }, rpcs);
	}

	// m_rewardLid wins over A and A over B; a rate of 0 is off; none matching gives the base reward;
	// "b_reward" throws ten coins without an RPC; the count wraps after 50000; "sc" is the coin pile.
	[Fact]
	public void CounterCyclePrecedenceAndWrap()
	{
		Play.start();
		box.m_rewardLidA = "sc"; box.m_rewardRateA = 4;
		box.m_rewardLidB = "b_reward"; box.m_rewardRateB = 2;
		foreach (int count in new[] { 11, 3, 1 }) { PlayerPrefs.SetInt("rewardCount", count); box.GetReward(); }
		Host.Step();
		Assert.NotNull(drop("lgrSword1"));
		Assert.Equal("lgrsomeCoins", Play.get<ObjLinkScript>("RewardBaseObj").m_obj.GetComponent<RewardCommonScript>().m_index);
		Assert.NotNull(drop("lgr1", 9));
		Assert.Null(drop("lgr1", 10));
		Assert.Equal(2, rpcs.Count);
		box.m_rewardRate = box.m_rewardRateA = 0;
		PlayerPrefs.SetInt("rewardCount", 50000);
		box.GetReward();
		Host.Step();
		Assert.Equal(0, PlayerPrefs.GetInt("rewardCount"));
		Assert.NotNull(drop("lgr1", 10));
	}

	// "autoEquip" makes a new item from a template of the level, saves it, sends it and throws it;
	// after a new start the saved item is in the table again with its image.
	[Fact]
	public void AutoEquipItemIsSavedAndResolvesAfterANewStart()
	{
		Play.start();
		box.m_rewardLidA = "autoEquip"; box.m_rewardRateA = 1;
		box.m_level = 2;
		box.GetReward();
		string lid = (string)Play.get<PhotonView>("Box").m_sentArgs[0][0];
		Assert.Equal("putAndSaveItemByLidRPC", rpcs[0]);
		ResManagerScript rm = Play.get<ResManagerScript>("MapEditor");
		int i = rm.getIndexByLid(lid);
		Assert.Equal("2", rm.getString(i, "level"));
		if (rm.getString(i, "type") == "sword") {
			Assert.InRange(rm.getFloat(i, "atkR"), 0.02f, 0.031f);
			Assert.InRange(rm.getFloat(i, "durability"), 40, 79);
		} else {
			Assert.InRange(rm.getFloat(i, "def"), 0.008f, 0.0121f);
			Assert.Equal(-1, rm.getFloat(i, "durability"));
		}
		Assert.NotNull(drop(lid));
		Host.Reset();
		Scene.build(0);
		Host.Step();
		rm = Play.get<ResManagerScript>("MapEditor");
		Assert.True(rm.getIndexByLid(lid) > 0);
		Assert.NotNull(rm.getIconInResUseInfo(lid));
		Assert.NotNull(rm.getRewardInfo(lid));
	}

	// "sfGame" takes its templates from its own group.
	[Fact]
	public void AutoEquipForSfGameUsesItsTemplates()
	{
		Play.start();
		Play.data.m_curGame = "sfGame";
		box.m_rewardLidA = "autoEquip"; box.m_rewardRateA = 1;
		box.GetReward();
		ResManagerScript rm = Play.get<ResManagerScript>("MapEditor");
		Assert.Contains(rm.getString(rm.m_list.Count - 1, "name"), new[] { "Space Helmet", "Laser Blade" });
	}

	// The five show types, and an unknown lid that drops nothing.
	[Fact]
	public void PutRewardByLidShowsEachType()
	{
		Play.start();
		box.m_level = 3;
		foreach (string lid in new[] { "lgrPotion", "lgrShotgun", "lgrKey", "lgrsomeCoins", "lgrBush", "nope" }) box.putRewardByLid(lid);
		GameObject jump = drop("lgrPotion"), jumpIcon = Play.obj("RewardBasePre"), icon = Play.obj("RewardBasePre", 1);
		Assert.True(jump.GetComponent<BoxCollider2D>().isTrigger);
		Assert.NotNull(jump.GetComponent<jumpDust>());
		Assert.Equal("Pick up", jumpIcon.GetComponent<ShowTextDlgScript>().m_text);
		Assert.Equal("dust", LayerMask.LayerToName(jumpIcon.layer));
		Assert.Equal(4, icon.transform.position.y);
		Assert.InRange(Play.get<ObjLinkScript>("RewardBaseObj").m_obj.GetComponent<RewardCommonScript>().m_count, 4, 8);
		Assert.Equal(14, drop("lgrBush").transform.position.z);
		Assert.Null(drop("nope"));
		Host.Step(29);
		Assert.Equal(0, jump.transform.GetChild(0).position.y, 3);
		Assert.Equal("TransparentFX", LayerMask.LayerToName(jump.layer));
		Host.Step();
		Assert.Equal("reward", LayerMask.LayerToName(jump.layer));
		Assert.Equal("reward", LayerMask.LayerToName(jumpIcon.layer));
		Host.Step(100);
		Assert.Equal(0, jump.transform.position.y);
	}

	// rewardInfo json first, then the table's showType, then the script's m_showType.
	[Fact]
	public void ShowTypePrecedence()
	{
		Play.start();
		box.m_showType = "icon";
		foreach (string lid in new[] { "lgrPotion", "lgrsomeCoins", "lgrSword1" }) box.putRewardByLid(lid);
		Assert.NotNull(drop("lgrPotion").GetComponent<Rigidbody2D>());
		Assert.NotNull(Play.obj("RewardBaseObj"));
		Assert.Equal("lgrSword1", Play.get<RewardCommonScript>("RewardBasePre").m_index);
	}

	// A reward touching the player's trigger child: coins are counted, items go into the bag.
	[Fact]
	public void PickUpThroughTheTriggerChild()
	{
		Play.start();
		box.putRewardByLid("lgrKey");
		box.putReward("lgrFruit");
		box.putReward("lgr1");
		Host.Step();
		GameObject trigger = Play.obj("PlayerTrigger");
		int coins = Play.data.m_coinsCount;
		foreach (string name in new[] { "RewardBasePre", "lgr1", "lgrApple", "lgrPear" })
			if (drop(name)) trigger.SendMessage("OnTriggerEnter2D", drop(name).GetComponent<Collider2D>());
		Host.Step();
		Assert.Equal(coins + 1, Play.data.m_coinsCount);
		Assert.Contains(Play.bag, e => e["itemid"] == "lgrKey");
		Assert.Contains(Play.bag, e => e["itemid"] == "lgrApple" || e["itemid"] == "lgrPear");
		Assert.Null(Play.obj("RewardBasePre"));
		Assert.Null(drop("lgr1"));
	}

	// The rising head breaks a box that uses hp and is pushed down; a falling head does nothing.
	[Fact]
	public void RisingHeadBreaksTheBox()
	{
		Play.start();
		Play.obj("PlayerHead").SendMessage("OnTriggerEnter2D", Play.get<Collider2D>("Box"));
		Host.Step();
		Assert.Null(Play.obj("Box"));
		Assert.NotNull(drop("lgr1"));
		Assert.True(Play.get<Rigidbody2D>("Player").velocity.y < 0);
	}

	// hp: hits take damage off and break at 0; a dontUseHP box breaks on any hit, but the head leaves
	// it alone; a falling head does nothing; the destroyer breaks any box.
	[Fact]
	public void BoxHpAndDontUseHP()
	{
		Play.start();
		BoxScript b = Play.get<BoxScript>("Box");
		b.onUnattack(null, 600, null, "");
		Host.Step();
		Assert.NotNull(Play.obj("Box"));
		Host.Step(60);
		Play.obj("PlayerHead").SendMessage("OnTriggerEnter2D", Play.get<Collider2D>("Box"));
		Assert.Equal(400, b.m_hp);
		b.dontUseHP = true;
		Play.get<Rigidbody2D>("Player").velocity = new Vector2(0, 8);
		Play.obj("PlayerHead").SendMessage("OnTriggerEnter2D", Play.get<Collider2D>("Box"));
		Host.Step();
		Assert.NotNull(Play.obj("Box"));
		Play.obj("Destroyer").SendMessage("OnTriggerEnter2D", Play.get<Collider2D>("Box"));
		Host.Step();
		Assert.Null(Play.obj("Box"));
		Assert.NotNull(drop("lgr1"));
	}

	// A click tilts the box; 30 steps on it drops its reward, hides and leaves for "dust"; 270 steps
	// after that it is back on "box" with its effect. Clicks during the cycle are ignored.
	[Fact]
	public void ClickBoxCycle()
	{
		Play.start();
		ClickBoxScript click = Play.get<ClickBoxScript>("Box");
		click.m_effectWhenShow = new GameObject("Effect");
		click.clickThis();
		Assert.Equal(10, click.m_image.transform.eulerAngles.z);
		Host.Step(29);
		click.clickThis();
		Assert.Equal("box", LayerMask.LayerToName(Play.obj("Box").layer));
		Host.Step();
		Assert.Equal("dust", LayerMask.LayerToName(Play.obj("Box").layer));
		Assert.False(click.m_image.GetComponent<SpriteRenderer>().enabled);
		Assert.NotNull(drop("lgr1"));
		Host.Step(270);
		Assert.Equal("box", LayerMask.LayerToName(Play.obj("Box").layer));
		Assert.True(click.m_image.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(-8, Play.obj("Effect(Clone)").transform.position.z);
		Assert.Null(drop("lgr1", 1));
	}
}
