/*
 * A pickup that gives the player a palette color. Awake gives every child renderer its own copies
 * of its materials. SetTransaction tints those copies with the primary color derived from the
 * transaction and wallet. When picked up, the transaction goes to CheckpointService. The copies
 * are destroyed with the object.
 */
using UnityEngine;
using System.Collections.Generic;
using Sticky.Utils.Services;
using Store;
using GalvaVik;
using System;
using Sticky.Utils;
using MazeRunner;

namespace Pickups
{
    public class ColorPickup : Pickup
    {
        private CheckpointService checkpointService;
        private Transaction transaction;
        private Wallet wallet;
        private List<Material> materials;

        #region [Unity hooks]
        protected void Awake()
        {
            IServiceLocator locator = ServiceLocator.Instance;

            this.checkpointService = locator.Get<CheckpointService>();
            this.wallet = locator.Get<Wallet>();
            materials = new List<Material>();
            // Each shared material is cloned and written back, so tinting changes only this pickup
            // and not other objects using the same materials.
            foreach (Renderer rend in GetComponentsInChildren<Renderer>())
            {
                Material[] sharedMaterials = rend.sharedMaterials;
                for (int i = 0; i < sharedMaterials.Length; ++i)
                {
                    Material mat = new Material(sharedMaterials[i]);
                    materials.Add(mat);
                    sharedMaterials[i] = mat;
                }
                rend.sharedMaterials = sharedMaterials;
            }
        }
        #endregion

        #region [public methods]
        /// <summary>
        /// Requires Awake to have run first, since materials is created there.
        /// </summary>
        public void SetTransaction(Transaction t)
        {
            this.transaction = t;
            PaletteService.PaletteColor colorPresentable = new PaletteService.PaletteColor(transaction.GetStats(wallet));
            materials.ForEach(m => m.color = colorPresentable.Primary.Value);
        }
        #endregion

        #region [overrides]
        /// <summary>
        /// Only the stored transaction is recorded; if SetTransaction was never called, that is
        /// null.
        /// </summary>
        protected override void OnPickedup()
        {
            this.checkpointService.AddInstancedTransaction(this.transaction);
        }
        #endregion

        protected void OnDestroy()
        {
            // The cloned materials are owned here and are not freed with the GameObject, so each
            // is destroyed explicitly.
            materials.ForEach(m => UnityEngine.Object.Destroy(m));
        }
    }
}
