/*
 * Tracks, for each outfit transaction, the colour instances it can use and which one is chosen.
 * PaletteColor values for the UI are kept in a list parallel to the instance list, so a colour's
 * index in one list finds its instance in the other. The constructor must receive every
 * transaction later passed in, because the lookups use the dictionary indexer. AssignColor writes
 * the chosen colour's instance identifier onto a bought outfit.
 */
using System;
using System.Collections.Generic;
using Store;
using UnityEngine;

namespace GalvaVik
{
    public class PaletteSelector
    {
        /// <summary>
        /// Ordered colour instances for each outfit. availableColors holds matching PaletteColors
        /// at the same indexes.
        /// </summary>
        Dictionary<Transaction, List<CommodityInstance>> availableColorInstances = new Dictionary<Transaction, List<CommodityInstance>>();
        Dictionary<Transaction, List<PaletteService.PaletteColor>> availableColors = new Dictionary<Transaction, List<PaletteService.PaletteColor>> ();
        /// <summary>
        /// Has an entry only for outfits with at least one colour instance, starting with the first
        /// one.
        /// </summary>
        Dictionary<Transaction, CommodityInstance> selectedColors = new Dictionary<Transaction, CommodityInstance>();

        public PaletteSelector(PaletteService palette, List<Transaction> outfitTransactions)
        {
            // get the available color-instances for each outfit
            foreach (var outfitTrans in outfitTransactions)
            {
                availableColorInstances.Add(outfitTrans, palette.GetOutfitColorInstances(new CommodityType(outfitTrans.Identifier)));
                availableColors.Add(outfitTrans, new List<PaletteService.PaletteColor>());
                // if there are any instances, select first as default
                if (availableColorInstances[outfitTrans].Count > 0)
                {
                    selectedColors.Add(outfitTrans, availableColorInstances[outfitTrans][0]);
                    foreach (var instance in availableColorInstances[outfitTrans])
                    { 
                        availableColors[outfitTrans].Add(new PaletteService.PaletteColor(instance));
                    }
                }
            }
        }

        public List<PaletteService.PaletteColor> ColorsForOutfit(Transaction t)
        {
            return availableColors[t];
        }

        /// <summary>
        /// Outfits with no colour instances get grey.
        /// </summary>
        public PaletteService.PaletteColor SelectedColor(Transaction t)
        {
            if (!selectedColors.ContainsKey(t))
            {
                return new PaletteService.PaletteColor(Color.grey);
            }
            return new PaletteService.PaletteColor(selectedColors[t]);
        }

        /// <summary>
        /// The colour must be one returned by ColorsForOutfit(t). Its position there picks the
        /// instance at the same position.
        /// </summary>
        public void SelectColor(Transaction t, PaletteService.PaletteColor color)
        {
            var index = availableColors[t].IndexOf(color);
            selectedColors[t] = availableColorInstances[t][index];
        }

        /// <summary>
        /// Matches by commodity identifier rather than by transaction, then stores the chosen
        /// instance's identifier under "color" in the outfit's custom data.
        /// </summary>
        public void AssignColor(CommodityInstance outfit)
        {
            foreach (var kvp in selectedColors)
            {
                if (kvp.Key.Identifier == outfit.CommodityType.Identifier)
                {
                    outfit.CustomData.Set("color", kvp.Value.InstanceIdentifier);
                }
            }
        }
    }
}
