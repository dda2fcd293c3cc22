/*
 * Builds a PaletteService by taking the Wallet and Catalog from the given service locator and
 * passing both to its constructor.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Store;
using UnityEngine;

namespace GalvaVik
{
    public class PaletteServiceFactory : IServiceFactory<PaletteService>
    {
        public PaletteService Construct(IServiceLocator serviceLocator)
        {
            Wallet wallet = serviceLocator.Get<Wallet>();
            Catalog catalog = serviceLocator.Get<Catalog>();

            return new PaletteService(wallet, catalog);
        }
    }
}
