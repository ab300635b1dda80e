// The scene table's battle part (enemy side): the quests' scenes with the in-game roots, the maps the
// quests lie on, the result scene, and the prefabs the battle loads by name: the player controller,
// the attack warning, and the enemies (each linked to its own parts as its prefab file would be).
using System;
using UnityEngine;

public static partial class GameStart
{
	static readonly Type[] EnemyComponents = { typeof(PhotonView), typeof(NavMeshAgent), typeof(Rigidbody), typeof(CapsuleCollider), typeof(ActorEnemy) };

	static partial void RegisterBattleScenes()
	{
		// battle2: the quests' scenes, the maps, the result, the enemies
		foreach (string quest in new[] { "Quest_Plain_01", "Quest_Plain_02", "Quest_Cave_01", "Quest_Cave_02" })
		{
			// The HUD's own singletons (skill icons, combo count, guard break gauge, co-op members, skill
			// name popup, dialogs) are children of InGameHUD's scene data (Scenes/InGameHUD.json).
			EngineLoop.RegisterScene(quest, typeof(ActorManager), typeof(InGameHUD), typeof(FFOCamera), typeof(FFOVirtualPad),
				typeof(IngameItemManager), typeof(PoolManager), typeof(DataSocket), typeof(InGameQuestIntro), typeof(ActorEffectManager));
		}
		EngineLoop.RegisterScene("Map_Plain", typeof(SceneSettings));
		EngineLoop.RegisterScene("Map_Cave", typeof(SceneSettings));
		EngineLoop.RegisterScene(ActorManager.ResultSceneName, typeof(ResultMenu), typeof(MenuIconManager), typeof(SkillIconManager), typeof(FavoriteManager), typeof(OutgameTutorialManager));
		EngineLoop.RegisterPrefab("PlayerController", typeof(PhotonView), typeof(PlayerController));
		EngineLoop.RegisterPrefab("PrecognitionProjector", typeof(PrecognitionProjector));
		EngineLoop.RegisterPrefab("Enemy_Goblin", EnemyPrefab(0.6f, 0), EnemyComponents);
		EngineLoop.RegisterPrefab("Enemy_Slime", EnemyPrefab(0.6f, 0), EnemyComponents);
		EngineLoop.RegisterPrefab("Enemy_Behemoth", EnemyPrefab(2.0f, 2), EnemyComponents);
		EngineLoop.RegisterPrefab("Enemy_IceDragon", EnemyPrefab(2.5f, 2), EnemyComponents);

		// The layer collision matrix is the player side's (start/PhysicsLayers.cs).
	}

	/// <summary>
	/// An enemy: on its root the enemy with its view, agent, body and collider; under it its
	/// controllers, model (animator), effects and shadow, each pointing back at the enemy; a weapon
	/// in front; a boss's breakable parts (a head that comes back, a tail that stays broken).
	/// </summary>
	static Action<GameObject> EnemyPrefab(float _radius, int _parts)
	{
		return go =>
		{
			ActorEnemy enemy = go.GetComponent<ActorEnemy>();
			go.layer = LayerMask.NameToLayer("Enemy");
			// A boss's body is a core behind its head, so hits from the front land on the head (a
			// part that comes back after it breaks) and reach the body through it.
			CapsuleCollider body = go.GetComponent<CapsuleCollider>();
			body.radius = (_parts > 0) ? _radius * 0.3f : _radius;
			body.height = body.radius * 2.0f;
			body.center = new Vector3(0f, 1f, (_parts > 0) ? -_radius * 0.5f : 0f);

			// Only the prefab's own objects are referenced: the agent, body and controllers are the
			// enemy's, and nothing outside it (a target player, another enemy) is.
			Unlink(enemy.NmAgent);
			enemy.NmAgent = go.GetComponent<NavMeshAgent>();
			Unlink(enemy.EnemyRigidBody);
			enemy.EnemyRigidBody = go.GetComponent<Rigidbody>();
			Unlink(enemy.CurTargetActor);
			enemy.CurTargetActor = null;
			Unlink(enemy.ParentEnemy);
			foreach (ControllerBase ctrl in new ControllerBase[] { enemy.moveController, enemy.aIController, enemy.attackController, enemy.enemyControllManager })
			{
				Unlink(ctrl.actorEnemy);
				ctrl.actorEnemy = enemy;
			}
			Unlink(enemy.attackController.topHatePlayer);
			enemy.attackController.topHatePlayer = null;
			// Its view sends where it is to the other co-op members (the master client's enemy to theirs).
			PhotonView view = go.GetComponent<PhotonView>();
			view.synchronization = ViewSynchronization.UnreliableOnChange;
			view.ObservedComponents.Add(enemy);

			GameObject weapon = Child(go, "Weapon", new Vector3(0f, 1f, _radius + 0.6f));
			weapon.layer = LayerMask.NameToLayer("EnemyAttack");
			SphereCollider weaponCol = weapon.AddComponent<SphereCollider>();
			weaponCol.radius = 1.0f;
			weaponCol.isTrigger = true;
			weaponCol.enabled = false;
			enemy.WeaponColliders.Add(weaponCol);
			enemy.EnemyWeaponList.Add(weapon.AddComponent<EnemyWeapon>());

			for (int i = 0; i < _parts; i++)
			{
				GameObject partObj = Child(go, "Parts" + i, new Vector3(0f, 1f, (i == 0) ? _radius * 0.4f : -_radius));
				partObj.layer = go.layer;
				partObj.AddComponent<SphereCollider>().radius = _radius * 0.6f;
				ActorEnemyParts part = partObj.AddComponent<ActorEnemyParts>();
				Unlink(part.NmAgent);
				part.NmAgent = null;
				Unlink(part.CurTargetActor);
				part.CurTargetActor = null;
				Unlink(part.ParentEnemy);
				part.ParentEnemy = enemy;
				part.PartsType = (i == 0) ? ActorEnemyParts.PartsTypes.BREAK_REBORN : ActorEnemyParts.PartsTypes.NORMAL;
				LocalEffectController effect = Child(partObj, "BreakEffect", Vector3.zero).AddComponent<LocalEffectController>();
				Unlink(effect.actorEnemy);
				effect.actorEnemy = enemy;
				enemy.BodyController.EnemyBodyPartsList.Add(new ActorEnemyBodyController.EnemyBodyParts
				{
					EnemyParts = part,
					OffParts = Child(partObj, "Off", Vector3.zero).AddComponent<SkinnedMeshRenderer>(),
					ONParts = Child(partObj, "On", Vector3.zero).AddComponent<SkinnedMeshRenderer>(),
					effectController = effect,
				});
			}
		};
	}

	/// <summary>A reference the scene wiring filled with an object of its own: it is not part of the prefab.</summary>
	static void Unlink(Component _made)
	{
		if (_made != null)
		{
			UnityEngine.Object.DestroyImmediate(_made.gameObject);
		}
	}

	static GameObject Child(GameObject _parent, string _name, Vector3 _localPosition)
	{
		var child = new GameObject(_name);
		child.transform.SetParent(_parent.transform, false);
		child.transform.localPosition = _localPosition;
		return child;
	}
}
