using System.Collections.Generic;
using UnityEngine;

namespace ParagonAI
{
    /// <summary>
    /// The enemy: walks straight at the cow, hits it when near, takes the "Damage" message of
    /// bullets and the power, and reports its death.
    /// </summary>
    public class BaseScript : MonoBehaviour
    {
        // Same names and values as MissionEnums.PrimaryParam, which kills are counted under.
        public enum EnemyType
        {
            Any, HumanShooter, Bobcat, Fox, Honey_Badger, Warthog, Wolverine, Black_Bear, Chimpanzee,
            Cougar, Ox, Lion, Brown_Bear, Tiger, Leopard, Hippo, Crocodile, Black_Panther, Rhino, Hyena,
            Raccoon, Wolf, Pen, Health, Enemy, Coin, Distance, Tractor, Construction_Tractor, Red_Barrel,
            Wooden_Barrel, Water_Red_Barrel, Water_Wooden_Barrel, OilTank, SmallHouse, BigHouse, Crate,
            Water_Crate, Bullet, PeaShooter, Uzi, SOS, M249, PAS, GrenadeLauncher, RocketLauncher, Key,
            Weapon, GoldenChest, Power
        }

        // Live enemies, for AutoEnemy, PowerUp and GameManager.
        public static readonly List<BaseScript> enemies = new List<BaseScript>();

        public EnemyType type;
        public float health = 100f;
        public float speed = 2f;
        public float attackRange = 1.5f;
        public float attackDamage = 10f;
        public float attackInterval = 1f;
        public int coins = 10;

        bool dead;
        float attackTimer;

        void OnEnable()
        {
            if (!dead && !enemies.Contains(this))
            {
                enemies.Add(this);
            }
        }

        void OnDisable()
        {
            enemies.Remove(this);
        }

        void Update()
        {
            if (dead || AIController.EnemiesHeld)
            {
                // A freed enemy winds up its blow again, so a respawned cow refills before the first hit.
                attackTimer = attackInterval;
                return;
            }
            PlayerController cow = GameManager.Instance != null ? GameManager.Instance._Player : FindObjectOfType<PlayerController>();
            if (cow.healthManager.isDead)
            {
                return;
            }
            Vector3 toCow = cow.transform.position - transform.position;
            toCow.y = 0;
            if (Vector3.Magnitude(toCow) > 0.001f)
            {
                transform.rotation = Quaternion.LookRotation(toCow);
            }
            attackTimer -= Time.deltaTime;
            if (Vector3.Magnitude(toCow) > attackRange)
            {
                transform.position += toCow.normalized * speed * Time.deltaTime;
            }
            else if (attackTimer <= 0)
            {
                attackTimer = attackInterval;
                cow.Damage(attackDamage);
            }
        }

        // Sent by BulletScriptPlayer ({ float damage, SecondaryParam gun }) and called by PowerUp.
        public void Damage(object[] paramsReceived)
        {
            if (dead)
            {
                return;
            }
            health -= (float)paramsReceived[0];
            if (health <= 0)
            {
                Die();
            }
        }

        void Die()
        {
            dead = true;
            enemies.Remove(this);
            if (GameManager.Instance != null)
            {
                GameManager.Instance._AIController.EnemyDied(transform.position);
                GameManager.Instance._CoinController.GiveCoins(transform.position, coins, MissionEnums.SecondaryParam.Enemy);
                GameManager.Instance.EnemyKilled(gameObject, type);
            }
            else
            {
                // The tutorial has no GameManager: its two enemy steps (8 and 9) move on at the kill.
                DialogHandler tutorial = FindObjectOfType<DialogHandler>();
                if (tutorial != null && (tutorial.currentScene == 8 || tutorial.currentScene == 9))
                {
                    tutorial.ScreenClick();
                }
            }
            Destroy(gameObject);
        }
    }
}
