/*
 * Makes the prefabs the scenes use through Host.CreatePrefab and fills the static fields and the
 * prefabs table that the scene builders read. MakeAssets builds the effects and projectiles first,
 * because Unit reads blood and Projectile reads explosion from those fields. It then registers an
 * icon and two team materials for each roster name and builds each unit with Unit. Unit gives a
 * prefab its common components and parts, then a melee hitbox or a fire point depending on the
 * weapon, and ragdoll limbs for a ragdoll death. MakeAssets then adds what each kind needs on top,
 * such as wheels, a turret or a wreck.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs and assets of the project, registered where Resources finds them: each roster unit
/// with the parts its scripts look up, and the cell, button, projectile and effect prefabs.
/// </summary>
public static partial class GameScenes
{
    static void MakeAssets()
    {
        // The cell collider is 2 by 0.2 by 2 and centered at y = 0.1, so it rests on y = 0 with
        // its top at 0.2.
        cell = Host.CreatePrefab("Cell");
        cell.AddComponent<BoxCollider>().size = new Vector3(2, 0.2f, 2);
        cell.GetComponent<BoxCollider>().center = new Vector3(0, 0.1f, 0);
        Mesh(cell, "GridLight");
        cell.AddComponent<CellInfo>();

        offsetPoint = Host.CreatePrefab("OffsetPoint");
        offsetPoint.AddComponent<DestroyObject>();

        unitButton = Host.CreatePrefab("UnitButton");
        unitButton.AddComponent<Image>();
        ShowImageOnButtons show = unitButton.AddComponent<ShowImageOnButtons>();
        // The button's click calls OnClickButton on the ShowImageOnButtons of the same prefab.
        unitButton.AddComponent<Button>().onClick.AddListener(show.OnClickButton);

        // The blood effect lasts 0.5 seconds and the others 1 second; fire is kept local because
        // only the dragon uses it.
        blood = Effect("BloodEffect", 0.5f);
        heal = Effect("HealEffect", 1f);
        explosion = Effect("Explosion", 1f);
        GameObject fire = Effect("FireHit", 1f);

        // The arguments are type, gravity, explosive and radius. Arrows and bombs fall while
        // bullets and fireballs ignore gravity, and only bombs (radius 3) and fireballs (radius 2)
        // explode.
        GameObject arrow = Projectile("Arrow", NPCProjectileBullet.BulletType.Arrow_Rock, true, false, 0);
        GameObject bomb = Projectile("Bomb", NPCProjectileBullet.BulletType.Bomb, true, true, 3);
        GameObject bullet = Projectile("Bullet", NPCProjectileBullet.BulletType.None, false, false, 0);
        GameObject fireball = Projectile("Fireball", NPCProjectileBullet.BulletType.Caster, false, true, 2);

        // Each name gets an icon and two team materials, registered under paths such as
        // Icons/Archer and Materials/Archer_TeamB.
        string[] names = { "Swordsman", "Archer", "Knight", "Healer", "Tank", "Plane", "Dragon", "Kamikaze", "FireThrower", "Giant", "Titan" };
        foreach (string n in names)
        {
            Host.RegisterAsset("Icons/" + n, Picture(n));
            Host.RegisterAsset("Materials/" + n + "_TeamA", Paint(n + "_TeamA"));
            Host.RegisterAsset("Materials/" + n + "_TeamB", Paint(n + "_TeamB"));
        }

        Unit("Swordsman", NPCTypes.Melee, NPCEra.None, NPCWeapons.MELEE, DeadType.ByAnimation);
        // Only Archer gets arrows; the Kamikaze below reuses the tank's bomb.
        Unit("Archer", NPCTypes.Ranged, NPCEra.None, NPCWeapons.PROJECTILE, DeadType.ByRagdoll).GetComponent<NPCWeapon>().Projectile = arrow;
        Unit("Knight", NPCTypes.Cavalry, NPCEra.None, NPCWeapons.MELEE, DeadType.ByRagdoll);
        GameObject healer = Unit("Healer", NPCTypes.Ranged, NPCEra.None, NPCWeapons.HEALER, DeadType.ByAnimation);
        healer.AddComponent<NPCHealer>().obj = heal;
        healer.GetComponent<NPCHealer>().TotalHealDealy = 0.1f; // its weapon heals once a firing

        // As a projectile unit, the tank already got a FirePoint at its root from Unit. The
        // assignment at the end of this block points the weapon at a new one on the turret
        // instead, and the turret is also set as ChildThrowing.
        GameObject tank = Unit("Tank", NPCTypes.Cars, NPCEra.None, NPCWeapons.PROJECTILE, DeadType.ByThrowingChild);
        tank.GetComponent<NPCWeapon>().Projectile = bomb;
        Transform wheels = Obj("Wheels", tank.transform).transform;
        CarCreating car = tank.AddComponent<CarCreating>();
        car.Wheels = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // x is -0.8 for i < 2 and z is 0.8 for even i: Wheel1 sits at (-0.8, -0.6, 0.8),
            // Wheel2 at (-0.8, -0.6, -0.8), Wheel3 at (0.8, -0.6, 0.8) and Wheel4 at (0.8, -0.6,
            // -0.8).
            car.Wheels[i] = Obj("Wheel" + (i + 1), wheels, new Vector3(i < 2 ? -0.8f : 0.8f, -0.6f, i % 2 == 0 ? 0.8f : -0.8f));
            Mesh(car.Wheels[i], "Wheel_Edit");
            // Each wheel's rotator starts disabled.
            car.Wheels[i].AddComponent<ObjectRotator>().enabled = false;
        }
        GameObject turret = Obj("Turret", tank.transform, new Vector3(0, 0.8f, 0));
        Mesh(turret, "Turret");
        tank.GetComponent<NPCBehaviourType>().ChildThrowing = turret;
        tank.GetComponent<NPCWeapon>().FirePoint = Obj("FirePoint", turret.transform, new Vector3(0, 0.2f, 1.2f)).transform;

        GameObject plane = Unit("Plane", NPCTypes.AirWithContinueFire, NPCEra.None, NPCWeapons.PROJECTILE, DeadType.ByReplacingObject);
        plane.GetComponent<NPCWeapon>().Projectile = bullet;
        plane.GetComponent<NPCBehaviourType>().Tier = AirForceTier.PatrolingAttack;
        plane.GetComponent<NPCBehaviourType>().ApplyTorqueOnDead = true;
        Aircraft(plane, "PlaneWreck");

        GameObject dragon = Unit("Dragon", NPCTypes.AirWithStaticFire, NPCEra.None, NPCWeapons.SEQUENCIAL, DeadType.ByReplacingObject);
        dragon.GetComponent<NPCWeapon>().Projectile = fireball;
        dragon.GetComponent<NPCBehaviourType>().Tier = AirForceTier.StayInAir;
        dragon.GetComponent<NPCBehaviourType>().DragonHitEffectParticle = fire;
        Aircraft(dragon, "DragonBody");

        Unit("Kamikaze", NPCTypes.Ranged, NPCEra.Kamikaze, NPCWeapons.PROJECTILE, DeadType.ByAnimation).GetComponent<NPCWeapon>().Projectile = bomb;

        GameObject thrower = Unit("FireThrower", NPCTypes.Melee, NPCEra.FireThrower, NPCWeapons.MELEE, DeadType.ByRagdoll);
        // Both particle objects start inactive and are set to loop.
        thrower.GetComponent<NPCBehaviourType>().Flame = Obj("Flame", thrower.transform, false).AddComponent<ParticleSystem>();
        thrower.GetComponent<NPCBehaviourType>().Smoke = Obj("Smoke", thrower.transform, false).AddComponent<ParticleSystem>();
        thrower.GetComponent<NPCBehaviourType>().Flame.loop = thrower.GetComponent<NPCBehaviourType>().Smoke.loop = true;

        // Giant and Titan share the Giant era but die differently: Giant through a replacement
        // prefab, Titan by animation.
        Unit("Giant", NPCTypes.Melee, NPCEra.Giant, NPCWeapons.MELEE, DeadType.ByReplacingObject).GetComponent<NPCBehaviourType>().DeadReplacement = Wreck("GiantBody");
        Unit("Titan", NPCTypes.Melee, NPCEra.Giant, NPCWeapons.MELEE, DeadType.ByAnimation);
    }

    /// A unit of the roster: the components NPCBehaviour requires, the upgrade meshes named by
    /// their number, its weapon part and what its death type needs.
    static GameObject Unit(string name, NPCTypes type, NPCEra era, NPCWeapons weapon, DeadType death)
    {
        GameObject unit = Host.CreatePrefab(name);
        unit.AddComponent<Rigidbody>();
        NPCBehaviour behaviour = unit.AddComponent<NPCBehaviour>();
        unit.AddComponent<AttributesSetter>();
        unit.AddComponent<Animator>();
        unit.AddComponent<bl_Hud>();
        // NPCBehaviourType and NPCWeapon are fetched here, not added, so they have to come with
        // the components added above; otherwise the assignments below fail.
        NPCBehaviourType kind = unit.GetComponent<NPCBehaviourType>();
        kind.Type = type;
        kind.Era = era;
        kind.DeadEffect = death;
        kind.BloodEffect = blood;
        // Each unit gets its own EffectPoint one unit up and a death effect prefab named after it.
        kind.EffectPoint = Obj("EffectPoint", unit.transform, new Vector3(0, 1, 0));
        kind.Particle = Effect(name + "DeathEffect", 1f);
        kind.retreatCoolDown = 2;
        kind.rotatespeed = 100;
        kind.AttackRotateSpeed = 100;
        unit.GetComponent<NPCWeapon>().Weapon = weapon;
        // Attack sounds last 0.5 seconds; StrafeRange is 50 for melee units and 1000 for every
        // other weapon.
        behaviour.Clip = Sound(name + "Attack", 0.5f);
        behaviour.SearchDelay = 1;
        behaviour.StrafeRange = weapon == NPCWeapons.MELEE ? 50 : 1000;
        // The children named 0 and 1 are the upgrade meshes; both use the material named after the
        // unit.
        behaviour.Levels = new[] { Obj("0", unit.transform), Obj("1", unit.transform) };
        foreach (GameObject level in behaviour.Levels)
        {
            level.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Paint(name);
            level.AddComponent<NPCMaterial>();
        }
        Mesh(Obj("Badge", unit.transform), "Badge_Edit");

        // A melee unit gets a trigger sphere of radius 1.5 centered 1.5 ahead, reaching 3 units in
        // front of its center. Every other weapon, healer included, gets a fire point at (0, 1,
        // 0.8).
        if (weapon == NPCWeapons.MELEE)
        {
            GameObject hitbox = Obj("Weapon", unit.transform, new Vector3(0, 0, 1.5f));
            SphereCollider reach = hitbox.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = 1.5f;
            hitbox.AddComponent<NPCMeleeWeaponAttack>().ImpactParticles = blood;
        }
        else
        {
            unit.GetComponent<NPCWeapon>().FirePoint = Obj("FirePoint", unit.transform, new Vector3(0, 1, 0.8f)).transform;
        }
        // The limbs start kinematic and without gravity, so they hold still until something
        // changes those settings.
        if (death == DeadType.ByRagdoll)
        {
            kind.RagDoll = Obj("Ragdoll", unit.transform);
            kind.RagDollScript = unit.AddComponent<DestroyRagdoll>();
            foreach (string limb in new[] { "Head", "ArmL", "ArmR", "Legs" })
            {
                Rigidbody body = Obj(limb, kind.RagDoll.transform).AddComponent<Rigidbody>();
                body.isKinematic = true;
                body.useGravity = false;
            }
        }
        // The prefab is both registered under Characters/ and kept in prefabs for MenuUnit.
        Host.RegisterAsset("Characters/" + name, unit);
        prefabs[name] = unit;
        return unit;
    }

    /// What both aircraft share: a falling wreck, fire from any angle and an engine sound.
    static void Aircraft(GameObject aircraft, string wreck)
    {
        aircraft.GetComponent<NPCBehaviourType>().DeadReplacement = Wreck(wreck);
        aircraft.GetComponent<NPCBehaviour>().AttackerAngle = -1;
        GameObject engine = Obj("EngineSound", aircraft.transform);
        AirPlaneMoveSound sound = engine.AddComponent<AirPlaneMoveSound>();
        // The engine's AudioSource has no clip and does not play on awake; the 1.5-second clip is
        // held in EngineSound instead.
        sound.Source = Speaker(engine, null, false);
        sound.EngineSound = Sound("Engine", 1.5f);
    }

    /// <summary>
    /// Each wreck is a prefab of its own, with a material of its own name and a destroyMe timer of
    /// 5.
    /// </summary>
    static GameObject Wreck(string name)
    {
        GameObject wreck = Host.CreatePrefab(name);
        Mesh(wreck, name);
        wreck.AddComponent<destroyMe>().deathtimer = 5;
        wreck.GetComponent<destroyMe>().wheels = true;
        return wreck;
    }

    static GameObject Effect(string name, float duration)
    {
        GameObject effect = Host.CreatePrefab(name);
        // Apart from duration, each effect keeps the ParticleSystem defaults.
        effect.AddComponent<ParticleSystem>().duration = duration;
        return effect;
    }

    static GameObject Projectile(string name, NPCProjectileBullet.BulletType type, bool gravity, bool explosive, float radius)
    {
        GameObject shot = Host.CreatePrefab(name);
        // Only gravity follows the flag here. Every projectile gets a 0.15 collider radius, speed
        // 30, the guided type and the one cached Boom clip, while each fire sound is its own
        // 0.3-second clip.
        shot.AddComponent<Rigidbody>().useGravity = gravity;
        shot.AddComponent<SphereCollider>().radius = 0.15f;
        shot.AddComponent<AudioSource>().playOnAwake = false;
        NPCProjectileBullet bullet = shot.AddComponent<NPCProjectileBullet>();
        bullet.type = type;
        bullet.missileType = NPCProjectileBullet.MissleType.Guided;
        bullet.speed = 30;
        bullet.seekPrecision = 5;
        bullet.acceleration = 5;
        bullet.DestroyTime = 0;
        bullet.FireSound = Sound(name + "Fire", 0.3f);
        bullet.isExplosive = explosive;
        bullet.ExplosionRadius = radius;
        // Shots made without the explosive flag get no explosion effect, and their callers pass a
        // radius of 0.
        bullet.ExplosionEffect = explosive ? explosion : null;
        bullet.ExplosionSound = Sound("Boom", 1f);
        return shot;
    }
}
