using ParagonAI;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandIn;
using static Host.Build;

namespace Host
{
    // Pieces that the tutorial, farm and pen scenes share: ground, the cow, enemies, pickups, camera.
    public static class World
    {
        public static readonly int EnemyLayer = LayerMask.NameToLayer("Enemy");
        public static readonly int IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");

        public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        public static GameObject At(string name, Vector3 position, Transform parent = null)
        {
            GameObject go = Obj(name, parent);
            go.transform.position = position;
            return go;
        }

        // A trigger box the cow walks into; on Ignore Raycast so bullets pass.
        public static GameObject Trigger(string name, string tag, Vector3 position, Vector3 size, Transform parent = null)
        {
            GameObject go = At(name, position, parent);
            go.tag = tag;
            go.layer = IgnoreRaycast;
            Box(go, Vector3.zero, size, true);
            return go;
        }

        // Solid ground whose top is at y = 0.
        public static GameObject Ground(float size = 200f)
        {
            GameObject ground = At("Ground", Vector3.zero);
            Box(ground, new Vector3(0, -0.5f, 0), new Vector3(size, 1, size));
            return ground;
        }

        // The cow: a rig whose child 0 is the Player and child 1 the aim (LocoMotion2 reads parent.GetChild(1)),
        // a humanoid animator with Spine and Chest bones, body, hands, its own health bar and the auto-aim.
        public static PlayerController Cow(Vector3 at, Transform bullets, bool tutorial = false)
        {
            GameObject rig = At("CowRig", at);
            GameObject player = Obj("Player", rig.transform);
            player.tag = "Player";
            Transform aim = Obj("Aim", rig.transform).transform;
            Obj("AimRing", aim).transform.localPosition = new Vector3(0, 0, 10);
            Animator animator = player.AddComponent<Animator>();
            Transform spine = Obj("Spine", player.transform).transform;
            spine.localPosition = new Vector3(0, 1, 0);
            Transform chest = Obj("Chest", spine).transform;
            chest.localPosition = new Vector3(0, 0.3f, 0);
            Engine.SetBone(animator, HumanBodyBones.Spine, spine);
            Engine.SetBone(animator, HumanBodyBones.Chest, chest);
            player.AddComponent<Rigidbody>();
            Box(player, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
            Obj("Body", player.transform).AddComponent<Renderer>().sharedMaterial = new Material { name = "Cow" };
            player.AddComponent<AutoEnemy>();
            Transform left = Obj("LeftHand", chest).transform;
            left.localPosition = new Vector3(-0.4f, 0, 0.5f);
            Transform right = Obj("RightHand", chest).transform;
            right.localPosition = new Vector3(0.4f, 0, 0.5f);
            PlayerController cow = player.AddComponent<PlayerController>();
            cow.bulletSpawnParent = bullets;
            cow.leftHand = left;
            cow.rightHand = right;
            cow.aimTransform = aim;
            cow.isTutorial = tutorial;
            cow.waitBeforeFall = 1f;
            GameObject bar = Ui("HealthBar", player.transform);
            cow.healthSlider = bar.AddComponent<Slider>();
            cow.healthSlider.maxValue = 100;
            cow.targetIndicator = Obj("TargetIndicator", player.transform).transform;
            return cow;
        }

        // The root that pooled bullets live under; its first child is the inactive bullet template, whose
        // cast hits the Enemy and Default layers (enemies, crates, barrels) but not the cow's pickups.
        public static Transform Bullets()
        {
            GameObject root = At("Bullets", Vector3.zero);
            GameObject template = Obj("Bullet", root.transform, false);
            BulletScriptPlayer bullet = template.AddComponent<BulletScriptPlayer>();
            bullet.layerMask = LayerMask.GetMask("Enemy", "Default");
            bullet.maxLifeTime = 1.5f;
            bullet.hitEffect = Effect("Hit effect");
            return root.transform;
        }

        // A short-lived effect prefab.
        public static GameObject Effect(string name)
        {
            GameObject fx = Engine.Asset(name);
            fx.AddComponent<destroyMe>().deathtimer = 1f;
            return fx;
        }

        // An enemy prefab: walks at the cow, takes bullets on the Enemy layer, carries an icon for previews.
        public static GameObject Enemy(string name, BaseScript.EnemyType type, float health, float scale = 1f)
        {
            GameObject enemy = Engine.Asset(name);
            enemy.layer = EnemyLayer;
            enemy.transform.localScale = Vector3.one * scale;
            BaseScript ai = enemy.AddComponent<BaseScript>();
            ai.type = type;
            ai.health = health;
            ai.speed = 1.5f;
            ai.attackDamage = 4f;
            enemy.AddComponent<NavMeshAgent>();
            Box(enemy, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
            enemy.AddComponent<DisableAllScripts>();
            Icon(enemy.transform, name);
            return enemy;
        }

        // A character or friend picture as the popups read it (a SpriteRenderer child).
        public static void Icon(Transform parent, string name)
        {
            Obj("Icon", parent).AddComponent<SpriteRenderer>().sprite = Blank(name);
        }

        public static GameObject Friend(string name)
        {
            GameObject friend = Engine.Asset(name);
            friend.AddComponent<DisableAllScripts>();
            Icon(friend.transform, name);
            return friend;
        }

        // A coin or ammo pickup prefab for the CoinController pools.
        public static GameObject Pickup(string name, bool ammo)
        {
            GameObject p = Engine.Asset(name);
            p.layer = IgnoreRaycast;
            CollectibleMagnet magnet = p.AddComponent<CollectibleMagnet>();
            magnet.isAmmo = ammo;
            magnet.magnetRange = 5f;
            Box(p, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f), true);
            return p;
        }

        public static CoinController Coins()
        {
            GameObject go = Obj("CoinController");
            CoinController coins = go.AddComponent<CoinController>();
            coins.coinPrefab = Pickup("Coin", false);
            coins.ammoPrefab = Pickup("Ammo", true);
            return coins;
        }

        // A breakable crate, chest or barrel with its broken version and drops.
        public static Destructible Breakable(string name, Destructible.DestructibleType type, Vector3 at, int coins, int ammo, Transform parent = null)
        {
            GameObject go = At(name, at, parent);
            Box(go, new Vector3(0, 1, 0), new Vector3(1.2f, 2, 1.2f));
            Destructible d = go.AddComponent<Destructible>();
            d.destructibleType = type;
            d.coins = coins;
            d.ammo = ammo;
            d.destroyedVersion = Effect("Broken " + name);
            return d;
        }

        // The main camera following the cow (zoom on death, shake on power).
        public static Camera MainCamera(Transform cow)
        {
            GameObject go = At("Main Camera", cow.position + new Vector3(0, 7.5f, -6));
            go.tag = "MainCamera";
            Camera cam = go.AddComponent<Camera>();
            go.AddComponent<UnityStandardAssets.Utility.FollowTarget>();
            go.AddComponent<EZCameraShake.CameraShaker>();
            return cam;
        }

        public static TextMeshProUGUI Label(GameObject go, string text)
        {
            return Text(go.transform, go.name + " label", text);
        }
    }
}
