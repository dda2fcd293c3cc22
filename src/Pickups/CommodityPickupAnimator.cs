/*
 * Flies collected pickups of chosen commodity types toward this UI element. On enable it
 * subscribes to CommodityPickupEvent and finds the Canvas camera; matching pickups are reparented
 * to the main camera, moved to a named layer and listed. Each Update turns this element's UI
 * position into a world point a fixed depth in front of the main camera. Each listed pickup moves
 * toward that point and shrinks, then is destroyed once close enough, replaying the optional
 * animation. Disabling unsubscribes and detaches any pickups still in flight.
 */
using UnityEngine;
using Sticky.Utils;
using Store;
using System.Collections.Generic;
using Sticky.Utils.Services;
using MazeRunner;
using SLinq;

namespace Pickups
{
    /// <summary>
    /// Animate a pickup into the ui. This has the assumption that <see cref="Pickup"/>
    /// has broadcasted the event <see cref="CommodityPickupEvent"/>
    /// Must also have the Canvas as a parent for it to lerp correctly.
    /// </summary>
    public class CommodityPickupAnimator : MonoBehaviour
    {
        /// <summary>
        /// Pickups shrink linearly from full size at DIST_FOR_MINSCALE units from the target down
        /// to MIN_PICKUP_SCALE at the target; SPEED is in units per second.
        /// </summary>
        const float MIN_PICKUP_SCALE = 0.35f;
        const float DIST_FOR_MINSCALE = 5f;
        const float SPEED = 10f;
        /// <summary>
        /// Depth in front of the main camera at which this element's UI position is placed in the
        /// world.
        /// </summary>
        const float TARGET_Z = 5f;
        /// <summary>
        /// Layer name given to a pickup's child objects once it starts flying.
        /// </summary>
        const string LAYER = "PickupAnimatorItem";

        [CommodityDropdown("pickup")]
        [SerializeField]
        string[] pickupTypes;

        [SerializeField]
        Animation pickupAnimation;

        /// <summary>
        /// Built on first use from the serialized pickupTypes, unless SetCommodities has already
        /// replaced it.
        /// </summary>
        List<CommodityType> _commodities;
        List<CommodityType> commodities
        {
            get
            {
                if( _commodities == null )
                {
                    _commodities = new List<CommodityType>(pickupTypes.Length);
                    foreach(string pickupType in pickupTypes)
                    {
                        _commodities.Add( new CommodityType(pickupType) );
                    }
                }
                return _commodities;
            }
        }

        List< Pickup > attractingPickups = new List<Pickup>();

        GlobalEvents globalEvents;
        
        Transform trans;
        Camera uiCamera;

        /// <summary>
        /// Overwrite the types for this animator, allowing the animation to cover all variants of a given commodity.
        /// </summary>
        public void SetCommodities( params CommodityType[] types )
        {
            // Replaces the list outright; the serialized pickupTypes are no longer consulted after
            // this.
            _commodities = new List<CommodityType>(types);
        }

        /// <summary>
        /// Overwrite the types for this animator, allowing the animation to cover all variants of a given commodity.
        /// </summary>
        public void SetCommodities( IEnumerable<CommodityType> types )
        {
            _commodities = new List<CommodityType>(types);
        }

        protected void OnEnable()
        {
            var serviceLocator = ServiceLocator.Instance;
            globalEvents = serviceLocator.Get<GlobalEvents>();

            globalEvents.Subscribe<CommodityPickupEvent>( OnPickup, false);

            trans = GetComponent<Transform>();

            // Without a parent Canvas there is no UI camera to project from, so the animator
            // destroys itself.
            var canvas = gameObject.GetComponentInParents<Canvas>();
            if (canvas == null)
            { 
                Debug.Log( "[PickupAnimator] Unable to find the canvas! " + gameObject );
                Destroy(gameObject);
            }
            else
            {
                uiCamera = canvas.worldCamera;
            }
        }

        protected void Update()
        {
            // This element's position as seen by the UI camera, in viewport coordinates where 0 to
            // 1 covers the screen.
            if(uiCamera == null)
            {
                return;
            }
            Vector2 viewportusedCamerasPos = uiCamera.WorldToViewportPoint(trans.position);

            Camera mainCamera = Camera.main;
            // Without a main camera nothing moves this frame.
            if(mainCamera == null)
            {
                return;
            }
            Vector3 viewportPosInWorldSpace = mainCamera.ViewportToWorldPoint( new Vector3(viewportusedCamerasPos.x, viewportusedCamerasPos.y, TARGET_Z) );

            // Goes backwards so that RemoveAt doesn't skip the next entry.
            for( int i = attractingPickups.Count-1; i >= 0; --i )
            {
                Pickup currPickup = attractingPickups[i];
                // Drops pickups that have already been destroyed elsewhere.
                if( currPickup == null || currPickup.gameObject == null )
                {
                    attractingPickups.RemoveAt(i);
                    continue;
                }

                Transform currTrans = currPickup.Trans;
                float currDist = Vector3.Distance( currTrans.position, viewportPosInWorldSpace );
                currDist -= 0.8f; // the coin can sometimes exit the camera view and then report 0f for the dist.
                // Unscaled time keeps pickups flying when the game's time scale changes; at 60
                // frames per second each step is about 10 × 0.0167 ≈ 0.17 units.
                currTrans.position = Vector3.MoveTowards(currTrans.position, viewportPosInWorldSpace, Time.unscaledDeltaTime * SPEED);
                // Uses the distance measured before this frame's move. Mathf.Lerp clamps its
                // fraction, so the scale is 1 at 5.8 units or more. At 3.3 units, currDist is 2.5,
                // the fraction is 0.5 and the scale is 0.35 + 0.65 × 0.5 = 0.675.
                currTrans.localScale = Vector3.one * Mathf.Lerp(MIN_PICKUP_SCALE, 1.0f, currDist/DIST_FOR_MINSCALE);

                // Closer than 0.8 units, the pickup counts as arrived; Rewind followed by Play
                // restarts the animation even if it is still running.
                if( currDist < 0f )
                {
                    if(pickupAnimation != null)
                    {
                        pickupAnimation.Rewind();
                        pickupAnimation.Play();
                    }

                    // Destroy takes effect at the end of the frame, so the entry stays listed
                    // until a later Update finds it null and removes it.
                    Destroy(currPickup.gameObject);
                }
            }
        }

        protected void OnDisable()
        {
            if(globalEvents != null)
            {
                globalEvents.Unsubscribe<CommodityPickupEvent>(OnPickup);
            }

            // Pickups still in flight are detached from the main camera so they stop following it;
            // by default they keep their current world position.
            foreach(Pickup currPickup in attractingPickups)
            {
                if(currPickup != null)
                {
                    currPickup.Trans.SetParent( null );
                }
            }

            attractingPickups.Clear();
        }

        void OnPickup(CommodityPickupEvent evt)
        {
            if(!IsCorrectType(evt.type))
            {
                return;
            }

            AttractPickup( evt.pickup );
        }
        
        /// <summary>
        /// Start attracting a pickup towards this animator.
        /// </summary>
        /// <param name="pickup">The pickup to animate.</param>
        void AttractPickup( Pickup pickup )
        {
            // A pickup that is already listed isn't added twice, but it is still reparented and
            // moved to the layer again.
            if( !attractingPickups.Contains( pickup ) )
            {
                attractingPickups.Add(pickup);
            }

            // Parenting to the main camera makes the pickup move with the camera while it flies
            // toward a point that is fixed in the camera's view.
            pickup.Trans.SetParent(Camera.main.transform);

            // Each object returned by GetChildren is moved to the named layer.
            foreach (GameObject graphic in pickup.gameObject.GetChildren())
            {
                graphic.layer = LayerMask.NameToLayer( LAYER );
            }
        }

        bool IsCorrectType(CommodityType type)
        {
            // A type matches only if it equals one of the stored commodity types.
            return commodities.Contains( type );
        }
    }
}
