/*
 * Shows the character chosen in the overview service as a 3D model under this object, and keeps
 * the object lined up with a UI anchor. Awake records the current distance to the camera. Each
 * Update asks the anchoring service for the anchor's world point at that distance and moves there,
 * keeping its own height. On every enable, and whenever the service raises ChangedEvent, the old
 * model is destroyed and a new one is built from the service's character, outfit and optional
 * color, with its animation started.
 */
using System;
using Store;
using UnityEngine;
using Sticky.Utils;
using MazeRunner;
using Sticky.Utils.Services;

namespace GalvaVik
{
    public class CharacterOverviewRenderer : MonoBehaviour, IDisposable
    {
        [SerializeField]
        private Camera usedCamera;

        [SerializeField]
        private string anchorId;

        private OverviewRendererService overviewService;
        private UIWorldAnchorService anchoringService;

        private float distance;
        private CommodityGraphicLibrary graphicLibrary;
        private GameObject graphics;

        protected void Awake()
        {
            // Measured once from the scene setup; every later alignment keeps the object at this
            // same distance from the camera.
            distance = (transform.position - usedCamera.transform.position).magnitude;

            this.overviewService = ServiceLocator.Instance.Get<OverviewRendererService>();
            this.anchoringService = ServiceLocator.Instance.Get<UIWorldAnchorService>();
            this.graphicLibrary = ServiceLocator.Instance.Get<CommodityGraphicLibrary>();
        }

        protected void OnEnable()
        {
            // Removing the handler before adding it keeps exactly one subscription, even if
            // OnEnable runs twice without OnDisable in between.
            overviewService.ChangedEvent -= OnChangedEvent;
            overviewService.ChangedEvent += OnChangedEvent;
            RefreshGraphics();
        }

        protected void OnDisable()
        {
            overviewService.ChangedEvent -= OnChangedEvent;
        }

        protected void Update()
        {
            AlignSpawnpoint();
        }

        private void AlignSpawnpoint()
        {
            Vector3 anchorPosition;
            // If the anchor can't be resolved, the object stays where it was.
            if (anchoringService.TryGetWorldPosition(anchorId, usedCamera, distance, out anchorPosition))
            {
                // Only x and z follow the anchor; the height stays fixed.
                anchorPosition.y = this.transform.position.y;
                this.transform.position = anchorPosition;
            }
        }

        #region Event Handlers

        private void OnChangedEvent()
        {
            RefreshGraphics();
        }

        #endregion

        private void RefreshGraphics()
        {
            // The previous model is always destroyed first, so when the service has no character
            // the object shows nothing.
            Dispose();

            if( overviewService.IsNullCharacter )
            {
                Dispose();
            }
            else
            {
                CreateGraphics( overviewService.CurrentCharacter, overviewService.CurrentOutfitType );
            }
        }

        private void CreateGraphics(CommodityType characterCommodityType,  CommodityType outfitCommodityType)
        {
            // Without a chosen color the library gets null for the palette; otherwise it gets the
            // service's current outfit color.
            if ( overviewService.IsNullColor )
            {
                graphics = graphicLibrary.InstantiateGraphicsForCharacter( characterCommodityType, 
                                                                           outfitCommodityType,
                                                                           null);
            }
            else
            {
                graphics = graphicLibrary.InstantiateGraphicsForCharacter( characterCommodityType,
                                                                           outfitCommodityType,
                                                                           overviewService.CurrentOutfitColor );
            }

            graphics.transform.SetParent( this.transform );
            graphics.transform.Reset( false );

            // Requires the model to contain an Animation. Sample poses the model at the clip's
            // current time right away; Stop and then Play restart the clip from its beginning.
            var animation = graphics.GetComponentInChildren< Animation >();
            animation.Play();
            animation.Sample();
            animation.Stop();
            animation.Play();
        }

        public void Dispose()
        {
            if( graphics != null )
            {
                GameObject.DestroyImmediate( graphics );
            }
        }
    }
}
