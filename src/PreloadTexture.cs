/*
 * Holds prefab and texture lists and walks them to read texture references: PreloadAtlas steps
 * through Textures, Preload through the materials of a prefab's renderers, and PreloadHierachy
 * through those of every active renderer in the scene.
 */
using UnityEngine;

public class PreloadTexture : MonoBehaviour {
	public Transform[] Prefabs;
	public Texture[] Textures;
	
	void Awake() {
	}
	
	// Use this for initialization
	void Start () {	
	}
	
	void PreloadAtlas() {
		for (int i = 0; i < Textures.Length; i++) {
			Texture texTemp = Textures[i];
		}
	}
	
	void Preload(Transform tarObj) {
		// Passing true includes inactive children.
		Renderer[] renderers = tarObj.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer rendererTemp in renderers) {
			if (rendererTemp.sharedMaterials != null && rendererTemp.sharedMaterials.Length > 0) {
				for (int i = 0; i < rendererTemp.sharedMaterials.Length; i++) {
					Material matTemp = rendererTemp.sharedMaterials[i];
					if (matTemp.mainTexture != null) {
						Texture texTemp = matTemp.mainTexture;
					}
				}
			}
		}		
	}
	
	void PreloadHierachy() {
		// FindObjectsOfType returns only active objects, so disabled renderers are skipped.
		Renderer[] renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];
		
		foreach(Renderer rendererTemp in renderers) { 
			if (rendererTemp.sharedMaterials != null && rendererTemp.sharedMaterials.Length > 0) {
				foreach (Material matTemp in rendererTemp.sharedMaterials) {
					if (matTemp.mainTexture != null) {
						Texture texTemp = matTemp.mainTexture;
					}
				}
			}
		}					
	}
}
