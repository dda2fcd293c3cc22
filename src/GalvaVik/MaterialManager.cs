/*
 * Caches the renderers under this object once, leaving out those whose GameObject is tagged
 * IgnoreMaterialManager. It then rewrites each cached renderer's shared material array to insert
 * or strip a given material.
 */
using UnityEngine;
using SLinq;

namespace GalvaVik 
{
/// <summary>
/// A simple component that lets you apply/remove materials to all its Renderer child components.
/// </summary>
public class MaterialManager : MonoBehaviour 
{
	private Renderer[]	renderers;


	protected void Awake() 
	{
		// Only renderers that exist when Awake runs are cached, and the add and remove methods
		// rely on this array being filled.
		renderers	= GetComponentsInChildren<Renderer>().Where(r => r.gameObject.tag != "IgnoreMaterialManager").ToArray();	
	}

	public void AddMaterialToBegining(Material material)
	{
		foreach (Renderer renderer in renderers)
		{
			renderer.sharedMaterials	= renderer.sharedMaterials.AddToBeginning(material).ToArray();
		}
	}

	public void AddMaterialToEnd(Material material)
	{
		foreach (Renderer renderer in renderers)
		{
			renderer.sharedMaterials	= renderer.sharedMaterials.AddToEnd(material).ToArray();
		}
	}

	public void RemoveMaterial(Material material)
	{
		foreach (Renderer renderer in renderers)
		{
			// Removes every occurrence of the material, not just the first one.
			renderer.sharedMaterials	= renderer.sharedMaterials.Where(m => m != material).ToArray();
		}
	}
}

}	// namespace
