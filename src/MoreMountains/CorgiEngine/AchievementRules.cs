/*
 * Turns engine events into achievement progress by achievement ID through MMAchievementManager.
 * OnEnable subscribes this component to character, engine, state-change and pickup events, and
 * OnDisable removes the same set. Progress calls add 1 per matching event, while unlock calls
 * complete an achievement on a single matching event.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A class to store your custom achievement rules. 
    /// This gives you a bunch of methods you can override to trigger the unlocking or progression of your achievements,
    /// based on whatever rules you see fit.
    /// </summary>
    public class AchievementRules : MMAchievementRules,
        MMEventListener<MMGameEvent>,
        MMEventListener<MMCharacterEvent>,
        MMEventListener<CorgiEngineEvent>,
        MMEventListener<MMStateChangeEvent<CharacterStates.MovementStates>>,
        MMEventListener<MMStateChangeEvent<CharacterStates.CharacterConditions>>,
        MMEventListener<PickableItemEvent>
        
    {
        public override void OnMMEvent(MMGameEvent gameEvent)
        {
            // Game events are left entirely to the base class.
            base.OnMMEvent(gameEvent);
        }

        public virtual void OnMMEvent(MMCharacterEvent characterEvent)
        {
            // Only player-type characters count, so jumps by enemies or other characters add no
            // progress.
            switch (characterEvent.TargetCharacter.CharacterType)
            {
                case Character.CharacterTypes.Player:
                    switch (characterEvent.EventType)
                    {
                        case MMCharacterEventTypes.Jump:
                            MMAchievementManager.AddProgress("JumpAround", 1);
                            break;
                    }
                    break;
            }
        }

        public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
        {
            switch (corgiEngineEvent.EventType)
            {
                // Only these two event types have rules; all other engine events are ignored.
                case CorgiEngineEventTypes.LevelEnd:
                    MMAchievementManager.UnlockAchievement("PrincessInAnotherCastle");
                    break;

                case CorgiEngineEventTypes.PlayerDeath:
                    MMAchievementManager.UnlockAchievement("DeathIsOnlyTheBeginning");
                    break;
            }
        }

        public virtual void OnMMEvent(PickableItemEvent pickableItemEvent)
        {	           
            // Both component checks run independently, so an item carrying both Coin and Stimpack
            // counts toward both achievements.
            if (pickableItemEvent.PickedItem != null)
            {
                if (pickableItemEvent.PickedItem.GetComponent<Coin>() != null)
                {
                    MMAchievementManager.AddProgress("MoneyMoneyMoney", 1);
                }

                if (pickableItemEvent.PickedItem.GetComponent<Stimpack>() != null)
                {
                    MMAchievementManager.UnlockAchievement("Medic");
                }
            }
        }

        /// <summary>
        /// Subscribed in OnEnable but does nothing; rules for movement state changes belong here.
        /// </summary>
        public virtual void OnMMEvent(MMStateChangeEvent<CharacterStates.MovementStates> movementEvent)
        {
            
        }

        /// <summary>
        /// Subscribed in OnEnable but does nothing; rules for character condition changes belong
        /// here.
        /// </summary>
        public virtual void OnMMEvent(MMStateChangeEvent<CharacterStates.CharacterConditions> conditionEvent)
        {
            
        }

        /// <summary>
        /// Calls the base first, then subscribes; every type added here needs a matching stop in
        /// OnDisable so no listener stays registered after this component is disabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            
            this.MMEventStartListening<MMCharacterEvent>();
            this.MMEventStartListening<CorgiEngineEvent>();
            this.MMEventStartListening<MMStateChangeEvent<CharacterStates.MovementStates>>();
            this.MMEventStartListening<MMStateChangeEvent<CharacterStates.CharacterConditions>>();
            this.MMEventStartListening<PickableItemEvent>();
        }
        
        /// <summary>
        /// Mirrors OnEnable with one stop for each start, again calling the base first.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            
            this.MMEventStopListening<MMCharacterEvent>();
            this.MMEventStopListening<CorgiEngineEvent>();
            this.MMEventStopListening<MMStateChangeEvent<CharacterStates.MovementStates>>();
            this.MMEventStopListening<MMStateChangeEvent<CharacterStates.CharacterConditions>>();
            this.MMEventStopListening<PickableItemEvent>();
        }
    }
}
