/*
 * Classifies each ragdoll rigidbody node of a zombie by its name and passes hits on that node to
 * the owning zombie. One of three Init overloads records whether the owner is an SZombie, an
 * SZombieFly or an SZombieBomb, and Parent returns the matching reference. Hurt(Weapon) scales the
 * attack by the part's ratio and applies freeze, burn and YunXuan to the owner. The int overload
 * then stores isBoom and calls the owner's Hurt with this muscle, so the owner can tell which part
 * was hit.
 */
using UnityEngine;

namespace Assets
{
    public class SZombieMuscle : MonoBehaviour
    {
        public enum MuscleType
        {
            None,

            Hips,
            Leg,
            Foot,
            Spine,
            Head,
            Arm,
            Hand
        }

        public enum MuscleDirection
        {
            None,

            Up,
            Down,
        }

        public class MuscleInfo
        {
            public readonly MuscleType Type;
            public readonly MuscleDirection Dir;
            public readonly float DamageRatio = 1;

            /// <summary>
            /// BuildDir and BuildDamageRatio both read Type, so Type has to be set first, as it is
            /// here.
            /// </summary>
            public MuscleInfo(GameObject node)
            {
                Type = BuildType(node);
                Dir = BuildDir();
                DamageRatio = BuildDamageRatio();
            }
            MuscleType BuildType(GameObject node)
            {
                // Checks run in a fixed order and the first case-insensitive match wins, so
                // "LeftUpLeg" gives Leg and "ArmHand" gives Arm, not Hand. A name matching only
                // "_fly" gives Hips; anything else logs an error and gives None.
                string name = node.name;
                if (name.IndexOf("hip", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return MuscleType.Hips;
                if (name.IndexOf("leg", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return MuscleType.Leg;
                if (name.IndexOf("foot", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return MuscleType.Foot;
                if (name.IndexOf("spine", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return MuscleType.Spine;
                if (name.IndexOf("head", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return MuscleType.Head;
                if (name.IndexOf("arm", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return MuscleType.Arm;
                if (name.IndexOf("hand", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return MuscleType.Hand;
                if (name.IndexOf("_fly", System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return MuscleType.Hips;

                Debug.LogError("SZombieMuscle.MuscleInfo BuildType Error: invalid name \"" + name + "\"");
                return MuscleType.None;
            }

            MuscleDirection BuildDir()
            {
                // Leg-side parts give Down and upper-body parts give Up; None gives None.
                switch (Type)
                {
                    case MuscleType.Hips:
                    case MuscleType.Leg:
                    case MuscleType.Foot:
                        return MuscleDirection.Down;
                    case MuscleType.Spine:
                    case MuscleType.Head:
                    case MuscleType.Arm:
                    case MuscleType.Hand:
                        return MuscleDirection.Up;
                }
                return MuscleDirection.None;
            }

            float BuildDamageRatio()
            {
                // Example with weapon Atk 15: Head gives 30, Hips and Spine give 18, every other
                // part gives 15.
                switch (Type)
                {
                    case MuscleType.Head:
                        return 2.0f;
                    case MuscleType.Hips:
                    case MuscleType.Spine:
                        return 1.2f;
                }
                return 1.0f;
            }
        }

        public MuscleInfo info;
        public MuscleInfo Info
        {
            get { return info; }
        }

        SZombie parent;
        SZombieFly parentFly;
        SZombieBomb parentBomb;
        bool isBoom;
        ActorType actorType;
        public virtual SZombie Parent
        {
            get
            {
                // Hurt uses Parent without a null check, so one of the Init overloads must run
                // before any hit.
                if (actorType == ActorType.Normal) { return parent; }
                if (actorType == ActorType.Fly) { return parentFly; }
                if (actorType == ActorType.Bomb) { return parentBomb; }
                return null;
            }
        }

        public ActorType GetCurType()
        {
            return actorType;
        }
        /// <summary>
        /// The overload is chosen by the argument's static type; only the chosen one sets its own
        /// field and actorType.
        /// </summary>
        public void Init(SZombie parent_, GameObject node_)
        {
            parent = parent_;
            actorType = ActorType.Normal;
            info = new MuscleInfo(node_);
            transform.tag = "Enemy";
        }

        public void Init(SZombieFly parent_, GameObject node_)
        {
            parentFly = parent_;
            actorType = ActorType.Fly;
            info = new MuscleInfo(node_);
            transform.tag = "Enemy";
        }

        public void Init(SZombieBomb parent_, GameObject node_)
        {
            parentBomb = parent_;
            actorType = ActorType.Bomb;
            info = new MuscleInfo(node_);
            transform.tag = "Enemy";
        }

        public virtual void Hurt(Weapon weapon)
        {
            // The int cast truncates, so Atk 7 on Hips gives 7×1.2 = 8.4, which becomes 8. A snipe
            // to the head doubles after the ratio: Atk 15 becomes 30, then 60. Status effects
            // reach the owner before the damage does.
            int fAtk = (int)(weapon.Atk * Info.DamageRatio);
            if (info.Type == MuscleType.Head && weapon.IsSnipe)
            {
                fAtk *= 2;
            }
            if (weapon.IsToFreeze())
            {
                Parent.Freeze();
            }
            if (weapon.IsToBurn())
            {
                Parent.Burn(weapon.GetBurnAffectValue(), this);
            }
            if (weapon.IsToVertigo())
            {
                Parent.YunXuan();
            }
            if (weapon.IsBoom())
            {
                isBoom = true;
            }
            else
            {
                isBoom = false;
            }
            Hurt(fAtk, isBoom);
        }

        public bool IsBoom()
        {
            return isBoom;
        }

        public void Hurt(int atk, bool isBoom = false)
        {
            // isBoom defaults to false, so a direct caller resets the flag; the owner can read
            // IsBoom() during its own Hurt.
            this.isBoom = isBoom;
            Parent.Hurt(atk, this);
        }
    }
}
