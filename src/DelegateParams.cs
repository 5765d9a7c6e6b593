/// <summary>
/// Two argument bundles for enemy events: EnemyDeath holds the scrap amount, the enemy, whether a
/// beast killed it and its logic state at death; EnemyDamage holds the damage amount, the enemy and
/// a damage popup flag.
/// </summary>
public class DelegateParams
{
    public class EnemyDeath
    {
        public int scrap;

        public Enemy enemy;

        public bool killedByBeast;

        public Enemy.LogicState stateOfDeath;

        public EnemyDeath(int scrap, Enemy enemy, bool killedByBeast, Enemy.LogicState stateOfDeath)
        {
            this.scrap = scrap;
            this.enemy = enemy;
            this.killedByBeast = killedByBeast;
            this.stateOfDeath = stateOfDeath;
        }
    }

    public class EnemyDamage
    {
        public int damage;

        public Enemy enemy;

        public bool showDamagePopup;

        public EnemyDamage(int damage, Enemy enemy, bool showDamagePopup)
        {
            this.damage = damage;
            this.enemy = enemy;
            this.showDamagePopup = showDamagePopup;
        }
    }
}
