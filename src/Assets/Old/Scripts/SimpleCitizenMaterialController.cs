/*
 * Swaps a citizen's skin material and shows the one accessory object that matches it. SetMaterial
 * hides the accessory enabled by the previous call, assigns the new material to the shared
 * renderer, then picks the next accessory from the material's exact name and enables it. The mesh
 * field carries that choice from one call to the next.
 */
using UnityEngine;

public class SimpleCitizenMaterialController : MonoBehaviour {

    /// <summary>
    /// Renderer whose material every SetMaterial call replaces; the accessory objects are toggled
    /// separately from it.
    /// </summary>
    [SerializeField] SkinnedMeshRenderer meshRenderer;

    [SerializeField] GameObject bikerMesh;
    [SerializeField] GameObject capMesh;
    [SerializeField] GameObject cheerleaderMesh;
    [SerializeField] GameObject clownMesh;
    [SerializeField] GameObject emoMesh;
    [SerializeField] GameObject nerdMesh;
    [SerializeField] GameObject footballerMesh;
    [SerializeField] GameObject grandmaMesh;
    [SerializeField] GameObject hairMesh;
    [SerializeField] GameObject hippieMesh;
    [SerializeField] GameObject luchadorMesh;
    [SerializeField] GameObject mountieMesh;
    [SerializeField] GameObject runnerMesh;
    [SerializeField] GameObject shopkeeperMesh;
    [SerializeField] GameObject touristMesh;
    [SerializeField] GameObject grandpaMesh;

    /// <summary>
    /// Accessory currently shown; null until the first SetMaterial call, so the first call has
    /// nothing to hide.
    /// </summary>
    GameObject mesh;

    public void SetMaterial(Material material)
    {
        if (mesh != null)
        {
            mesh.SetActive(false);
        }
        meshRenderer.material = material;
        // Matching uses the exact, case-sensitive name of the passed material; for example
        // "SimpleCitizens_Racer_Black" selects capMesh.
        switch (material.name)
        {
            case "SimpleCitizens_Tourist_Black":
                mesh = touristMesh;
                break;
            case "SimpleCitizens_ShopKeeper_White":
                mesh = shopkeeperMesh;
                break;
            case "SimpleCitizens_Runner_White":
                mesh = runnerMesh;
                break;
            case "SimpleCitizens_Racer_Black":
                mesh = capMesh;
                break;
            case "SimpleCitizens_Nerd_Black":
                mesh = nerdMesh;
                break;
            case "SimpleCitizens_Mountie_Brown":
                mesh = mountieMesh;
                break;
            case "SimpleCitizens_Luchador_Brown":
                mesh = luchadorMesh;
                break;
            case "SimpleCitizens_Hippie_White":
                mesh = hippieMesh;
                break;
            case "SimpleCitizens_Grandpa_White":
                mesh = grandpaMesh;
                break;
            case "SimpleCitizens_Grandma_White":
                mesh = grandmaMesh;
                break;
            case "SimpleCitizens_Footballer_Black":
                mesh = footballerMesh;
                break;
            case "SimpleCitizens_Emo_Black":
                mesh = emoMesh;
                break;
            case "SimpleCitizens_Clown_White":
                mesh = clownMesh;
                break;
            case "SimpleCitizens_Cheerleader_White":
                mesh = cheerleaderMesh;
                break;
            case "SimpleCitizens_Biker_White":
                mesh = bikerMesh;
                break;
        }
        // If the name matches no case, mesh keeps its previous value, so the accessory hidden
        // above is enabled again.
        mesh.SetActive(true);

    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
