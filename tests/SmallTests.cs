/*
 * Unit tests for the smaller scripts. A relay forwards physics events to a receiver and its
 * children. Animation events apply hits and end attacks. A counter makes the player briefly
 * unhittable. Dust bounces between borders taken from the walls. Two object pools hand out
 * inactive copies. A grid cell is marked as used, and a sync script sends its position over TCP.
 * RelayRecord is added to the receiver to record each forwarded message as text, and the pool and
 * sync tests check what was handed out or sent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Records what the relay hands on: event, sender, other object.
public class RelayRecord : MonoBehaviour
{
	public List<string> m_got = new List<string>();
	/// <summary>
	/// Message names start with "recv", the names the relay forwards under, and each record keeps
	/// the relay and the other object.
	/// </summary>
	void recvTriggerEnter2D(TiggerScriptItem i) { m_got.Add("te " + i.m_obj.name + " " + i.m_other.name); }
	void recvTriggerExit2D(TiggerScriptItem i) { m_got.Add("tx " + i.m_obj.name + " " + i.m_other.name); }
	void recvCollisionEnter2D(CollisionScriptItem i) { m_got.Add("ce " + i.m_obj.name + " " + i.m_other.gameObject.name); }
	void recvCollisionExit2D(CollisionScriptItem i) { m_got.Add("cx " + i.m_obj.name + " " + i.m_other.gameObject.name); }
}

public class SmallTests
{
	static void relayAll(GameObject relay, Collider2D other)
	{
		// Sends the four Unity physics messages directly, without a real collision, then steps
		// once so the forwarding is done.
		relay.SendMessage("OnTriggerEnter2D", other);
		relay.SendMessage("OnTriggerExit2D", other);
		relay.SendMessage("OnCollisionEnter2D", new Collision2D(other));
		relay.SendMessage("OnCollisionExit2D", new Collision2D(other));
		Host.Step();
	}

	[Fact]
	public void RelayPassesEnterAndExitToReceiverAndChildren()
	{
		Play.start();
		GameObject recv = Play.obj("RelayReceiver");
		RelayRecord top = recv.AddComponent<RelayRecord>();
		GameObject child = new GameObject("RecvChild");
		child.transform.parent = recv.transform;
		RelayRecord low = child.AddComponent<RelayRecord>();
		relayAll(Play.obj("Relay"), Play.get<Collider2D>("Player"));
		string[] want = { "te Relay Player", "tx Relay Player", "ce Relay Player", "cx Relay Player" };
		Assert.Equal(want, top.m_got);
		// The child gets the same four events in the same order as the receiver.
		Assert.Equal(want, low.m_got);

		// Without m_recv the events are dropped.
		Play.get<CollisionOrTiggerScript>("Relay").m_recv = null;
		relayAll(Play.obj("Relay"), Play.get<Collider2D>("Player"));
		// With m_recv cleared the count stays at the four from before.
		Assert.Equal(4, top.m_got.Count);
	}

	[Fact]
	public void AttackFramesHitTargetsAndEndReturnsToIdle()
	{
		Play.start();
		PlayerScript player = Play.get<PlayerScript>("Player");
		EnemyCommonScript enemy = Play.get<EnemyCommonScript>("Enemy");
		Play.obj("EnemyAni").SendMessage("onAttack");
		// An enemy hit takes 5 HP and updates the HP label at once.
		Assert.Equal(95, player.m_hp);
		Assert.Equal("HP: 95/100", Play.text("HPLabel"));

		// The player hits nothing until it has a target, then its target.
		Play.obj("PlayerAni").SendMessage("onAttack");
		Assert.Equal(30, enemy.m_hp);
		player.m_target = enemy.gameObject;
		Play.obj("PlayerAni").SendMessage("onAttack");
		// With a target, the enemy loses exactly the player's m_atk.
		Assert.Equal(30 - player.m_atk, enemy.m_hp);

		Animator enemyAni = enemy.gameObject.AddComponent<Animator>();
		enemyAni.SetInteger("status", 2);
		player.m_ani.SetInteger("status", 2);
		// Attack end sets status 2 back to 0 on both animators.
		Play.obj("EnemyAni").SendMessage("onAttackEnd");
		Play.obj("PlayerAni").SendMessage("onAttackEnd");
		Assert.Equal(0, enemyAni.GetInteger("status"));
		Assert.Equal(0, player.m_ani.GetInteger("status"));
	}

	// No hit while cantRecvATK; the count runs down in fixed steps and lets hits through again.
	[Fact]
	public void EnemyMissesWhilePlayerCantBeHit()
	{
		Play.start();
		PlayerScript player = Play.get<PlayerScript>("Player");
		player.cantRecvATK = true;
		player.cantRecvATKCount = 2;
		Play.obj("EnemyAni").SendMessage("onAttack");
		Assert.Equal(100, player.m_hp);
		// The count of 2 runs down in two steps and then clears cantRecvATK.
		Host.Step(2);
		Assert.False(player.cantRecvATK);
		Play.obj("EnemyAni").SendMessage("onAttack");
		Assert.Equal(95, player.m_hp);
	}

	[Fact]
	public void DustBouncesBetweenTheWalls()
	{
		Play.start();
		jumpDust dust = Play.get<jumpDust>("Dust");
		// The borders are read from the walls, ±4.5.
		Assert.Equal(-4.5f, dust.m_leftBorder);
		Assert.Equal(4.5f, dust.m_rightBorder);
		float min = 0, max = 0;
		for (int i = 0; i < 200; i++)
		{
			Host.Step();
			min = Math.Min(min, dust.transform.position.x);
			max = Math.Max(max, dust.transform.position.x);
		}
		// Over 200 steps the dust reaches each border and overshoots by at most 0.2 before
		// turning.
		Assert.InRange(max, 4.5f, 4.7f);
		Assert.InRange(min, -4.7f, -4.5f);
	}

	// Dust well past a border heads back inside on every step, whichever way it moved.
	[Fact]
	public void DustPastABorderKeepsTurningInside()
	{
		Play.start();
		Rigidbody2D body = Play.get<Rigidbody2D>("Dust");
		foreach (float x in new[] { 4.9f, -4.9f })
		{
			body.transform.position = new Vector3(x, 0, 0);
			body.velocity = new Vector2(x > 0 ? 6 : -6, 0);
			Host.Step(4);
			// The velocity is turned to point inward, never just negated, so it stays inward on
			// every later step.
			Assert.Equal(x > 0 ? -6 : 6, body.velocity.x);
			Assert.True(Math.Abs(body.transform.position.x) < 4.9f);
		}
	}

	// A missing wall, or a trigger in the way, leaves the border at ±10000.
	[Fact]
	public void DustBorderFallsBackWithoutASolidWall()
	{
		Play.start();
		Play.obj("WallLeft").SetActive(false);
		// One wall inactive and the other a trigger: neither counts as solid.
		Play.get<Collider2D>("WallRight").isTrigger = true;
		GameObject dust = new GameObject("Dust2");
		dust.AddComponent<Rigidbody2D>();
		jumpDust script = dust.AddComponent<jumpDust>();
		Host.Step();
		Assert.Equal(-10000, script.m_leftBorder);
		Assert.Equal(10000, script.m_rightBorder);
	}

	[Fact]
	public void PoolHandsOutFreeCopiesAgain()
	{
		Play.start();
		CacheScript pool = Play.get<CacheScript>("Pool");
		HashSet<GameObject> seen = new HashSet<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			// Each call returns an inactive copy; activating it marks it busy.
			GameObject m = pool.getMinObj();
			Assert.False(m.activeSelf);
			m.SetActive(true);
			seen.Add(m);
		}
		Assert.Equal(3, seen.Count);
		// All three busy, so the pool returns null.
		Assert.Null(pool.getMinObj());
		// Each slot, freed alone, comes back, wherever the last hand-out was.
		foreach (GameObject m in seen)
		{
			m.SetActive(false);
			Assert.Same(m, pool.getMinObj());
			m.SetActive(true);
		}
	}

	// The mid pool: null before it is made and when all are busy, and it wraps like the min pool.
	[Fact]
	public void MidPoolWrapsAndRunsOut()
	{
		Play.start();
		CacheScript pool = Play.get<CacheScript>("Pool");
		// Before initMidCache there is no mid pool, so the call returns null.
		Assert.Null(pool.getMidObj());
		pool.initMidCache(Play.obj("Meteor"), 2);
		GameObject a = pool.getMidObj();
		a.SetActive(true);
		GameObject b = pool.getMidObj();
		b.SetActive(true);
		Assert.NotSame(a, b);
		// Both busy, so null, and freeing a returns that same copy.
		Assert.Null(pool.getMidObj());
		a.SetActive(false);
		Assert.Same(a, pool.getMidObj());
	}

	[Fact]
	public void GridCellHeldByLayerZeroIsUsed()
	{
		Play.start();
		GridInfoScript cell = Play.get<GridInfoScript>("GridCell");
		Assert.False(cell.isThisUsed());
		// Layer 0 marks the cell as used and changes its sprite to gridBgHold; clearThis frees it.
		cell.useThis(0);
		Assert.True(cell.isThisUsed());
		Assert.Equal("gridBgHold", cell.GetComponent<SpriteRenderer>().sprite.texture.name);
		cell.clearThis();
		Assert.False(cell.isThisUsed());
	}

	[Fact]
	public void SyncSendsThePositionToTheServer()
	{
		Play.start();
		Services.SyncServer server = new Services.SyncServer();
		CSyncScript sync = Play.get<CSyncScript>("Sync");
		sync.m_serverIP = "127.0.0.1";
		// Port 0 lets the server pick a free port, which Start returns.
		sync.m_serverPort = server.Start(0);
		try
		{
			sync.gameObject.SetActive(true);
			Host.Step(2);
			// Waits up to 2 for a value; the first should be 1.5.
			Assert.True(server.WaitFor(2));
			Assert.Equal(1.5f, server.Values[0]);
		}
		finally { server.Stop(); }
	}

	// The packet is 'a' then x as a little-endian float; with no server nothing fails.
	[Fact]
	public void SyncPacketBytesAndNoServer()
	{
		Play.start();
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		CSyncScript sync = Play.get<CSyncScript>("Sync");
		sync.m_serverIP = "127.0.0.1";
		sync.m_serverPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		sync.transform.position = new Vector3(-2.25f, 0, 0);
		sync.gameObject.SetActive(true);
		Host.Step();
		using (TcpClient client = listener.AcceptTcpClient())
		{
			client.ReceiveTimeout = 2000;
			byte[] got = new byte[5];
			// A stream read may return fewer bytes than asked for, so this loops until all five
			// arrive.
			for (int n = 0; n < 5; ) n += client.GetStream().Read(got, n, 5 - n);
			Assert.Equal(new byte[] { (byte)'a', 0, 0, 0x10, 0xC0 }, got);
		}
		listener.Stop();

		// Nobody listens on that port now.
		Play.start();
		sync = Play.get<CSyncScript>("Sync");
		sync.m_serverIP = "127.0.0.1";
		sync.m_serverPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		sync.gameObject.SetActive(true);
		// The listener is stopped, so the connection fails; the test only requires that three
		// steps pass without an exception.
		Host.Step(3);
	}
}
