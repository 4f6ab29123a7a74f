/*
 * Swaps an intact object for its physics-driven pieces and can restore it. Start runs after the
 * end of the first frame and asks FracturedManager whether this GUID was already broken; if so, it
 * hides the object and its extras. Otherwise it registers the object as intact, collects every
 * child Rigidbody except the root's and records each piece's local transform and material colour.
 * Break, reached from a tagged trigger, BreakWithExplosiveForce or Collapse, unfreezes the pieces
 * and reports the GUID as broken. It then plays optional sound and particles, raises
 * MeshIsFractured and may schedule a fade. ResetFracturedMesh puts the pieces back from the stored
 * snapshot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.Events;

public class FractureMesh : MonoBehaviour
{
	[Header("Colliding Layers"), Space(7)]
	[Space(2)]
	public LayerMask layerMask;
    [Tooltip("Whether the object starts broken")]
    public bool startBroken;

    [Tooltip("if TRUE, the item can be reused over time. Otherwise will disable itself on reload")]
    public bool ignoreGuidRegistration;


	[Header("General Settings"), Space(7)]
	[Space(2)]
	[Tooltip("The explosion origine")]
	public Transform explosionImpulsePosition;


    [Tooltip("The upward force modifier")]
    public float upwardModifier;

	[Header("Sound On Break"), Space(7)]
	[Space(2)]
	[Tooltip("Whether the object makes a sound when it breaks")]
	public bool soundOnBreak;
	[ConditionalHide("soundOnBreak", true)]
	public AudioSource myAudioSource;
	[Tooltip("An array of sounds for the object to make when it breaks (A random one will be selected)")]
	public AudioClip[] clips;

	[Header("Particles On Break"), Space(7)]
	[Space(2)]
	[Tooltip("Whether the object makes particles when it breaks")]
	public bool particlesOnBreak;
	[ConditionalHide("particlesOnBreak", true)]
	public GameObject myParticles;


	// We store our ID here so we don't register the mesh more than once in the FracturedManager, when using the GUIDGenerator.cs
	private string Id;


	[Header("State"), Space(7)]
	[Tooltip("Whether the object is unbroken")]
	[Space(2)]
    public bool together = true;

	[Tooltip("The explosion force applied on the fractured meshes.")]
	public float explosionForce = 10;

	[Tooltip("The explosion radius")]
	public float explosionRadius = 10;

	[Tooltip("The force type applied")]
	public ForceMode forceMode = ForceMode.Impulse;

	[Tooltip("List of Gameobjects to disable on Fracture.")]
	public List<GameObject> gameObjectsToDisable = new List<GameObject>();

	[Header("Additional Options"), Space(7)]
	[Tooltip("Do we disable the root transform's rigidbody kinematic? Usually if used as container, should be set to FALSE")]
	[Space(2)]
	public bool activateRootRigidBodyKinematicOption;

	Collider coll;

	Rigidbody[] rigids;

	Rigidbody myRigidbody;

	// List of create particle systems
	List<ParticleSystem> myParticleSystems = new List<ParticleSystem>();

	[Space(8)]
	[Tooltip("Sends an event when the object is fractured.")]
	public UnityEvent MeshIsFractured;

	public bool shouldFadeFracturedMeshes = true;

    [ConditionalHide("shouldFadeFracturedMeshes", true)]
    public float fadeDelayForFracturedMeshes = 3f;



    class RigidsProperty
    {
		public Rigidbody rigidbody;

		public Vector3 localPosition;

		public Quaternion localRotation;

		public Vector3 localScale;

		public Color color;

		public Material material;

    }

    /// <summary>
    /// Store original properties so that we can reset them, if fractured mesh has been respawned.
    /// </summary>
	List<RigidsProperty> listOfRigidsPositions = new List<RigidsProperty>();

	void OnEnable()
	{
		// Read on every enable; a GUIDGenerator on the same object is required.
		Id = GetComponent<GUIDGenerator>()._id;
	}


    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

		// An object already recorded as broken stays hidden on reload unless
		// ignoreGuidRegistration is set, in which case it is set up again as usual.
		if (FracturedManager.Instance.ReturnIfMeshAlreadyFractured(Id) && !ignoreGuidRegistration)
		{
            DisableExtraItems();

            gameObject.SetActive(false);

            yield break;

        }

        // Registers the GUID as intact (false); Break later reports it as true.
        FracturedManager.Instance.SetFractureMeshToManager(Id, false);

        // The root's own Rigidbody is excluded so only the child pieces are frozen and pushed;
        // SetPiecesKinematic handles the root separately.
        rigids = this.gameObject.GetComponentsInChildren<Rigidbody>().Where(x => x.transform != this.transform).ToArray();

        coll = GetComponent<Collider>();

        myRigidbody = GetComponent<Rigidbody>();

        listOfRigidsPositions.Clear();

        foreach (Rigidbody rigid in rigids)
        {
            // Each piece needs a MeshRenderer whose shared material has a _Color property; the
            // snapshot is taken once, and every reset returns to it.
            listOfRigidsPositions.Add(new RigidsProperty()
            {
                rigidbody = rigid,
                localPosition = rigid.transform.localPosition,
                localRotation = rigid.transform.localRotation,
                localScale = rigid.transform.localScale,
                material = rigid.GetComponent<MeshRenderer>().sharedMaterial,
                color = rigid.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color")

            });
        }


        // Recomputed from startBroken here, so the inspector value of together is replaced.
        together = !startBroken;

        SetPiecesKinematic(together);


        if (particlesOnBreak)
        {
            // retrieve all possible particle system on full broken objects
            myParticleSystems.AddRange(myParticles.GetComponentsInChildren<ParticleSystem>(true).ToList());
        }

    }

    /// <summary>
    /// Return delay before resetting a broken mesh if it has fade script on it.
    /// </summary>
    /// <returns></returns>
	public float ReturnDelayBeforeResetFracturedMesh()
    {

        Fade fade = GetComponent<Fade>();

        // Example: a 3 s fade delay with a Fade whose delayBeforeFadingIn is 1 and fadeTime is 2
        // gives 6 s; with no Fade component it is just 3 s.
        return fadeDelayForFracturedMeshes + (fade != null ? fade.delayBeforeFadingIn + fade.fadeTime : 0);
    }

    /// <summary>
    /// Reset the loaded fractured mesh and re-enable extra game objects
    /// </summary>
    public void ResetFracturedMesh()
    {

        // Break never changes together, so for an object that started intact this freezes the
        // pieces again and re-enables the root collider.
        SetPiecesKinematic(together);

        for (int i = 0; i < listOfRigidsPositions.Count; i++)
        {
            listOfRigidsPositions[i].rigidbody.transform.localPosition = listOfRigidsPositions[i].localPosition;

            listOfRigidsPositions[i].rigidbody.transform.localRotation = listOfRigidsPositions[i].localRotation;

            listOfRigidsPositions[i].rigidbody.transform.localScale = listOfRigidsPositions[i].localScale;

            listOfRigidsPositions[i].rigidbody.gameObject.SetActive(true);

            // Restores full alpha on the shared material, which every renderer using that material
            // sees, not a per-object copy.
            listOfRigidsPositions[i].material.SetColor("_Color", new Color(listOfRigidsPositions[i].color.r, listOfRigidsPositions[i].color.g, listOfRigidsPositions[i].color.b, 1));

        }


		// Hidden again so the next Break can reactivate the particles and replay them.
		if (myParticles != null)
			myParticles.SetActive(false);


    }



    void OnTriggerEnter(Collider other)
    {
		// Only colliders with the fracture detector tag break the object, using the inspector
		// force values.
		if (!other.CompareTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.FracturedColliderDetector)))
			return;

		BreakWithExplosiveForce(explosionForce, explosionRadius, upwardModifier, forceMode);
    }


    public void Break()
    {
        // Pieces must be non-kinematic before forces are applied, because kinematic bodies ignore
        // AddForce and AddExplosionForce.
        SetPiecesKinematic(false);


		DisableExtraItems();

		FracturedManager.Instance.SetFractureMeshToManager(Id, true);




		if (soundOnBreak && myAudioSource != null)
		{

			if (clips != null && clips.Length > 0)
			{

				// The integer overload of Random.Range excludes the upper bound, so indices 0 to
				// Length-1 can be picked.
				myAudioSource.clip = clips[UnityEngine.Random.Range(0, clips.Length)];

			}

			myAudioSource.Play();

		}

		if (particlesOnBreak)
        {
            myParticles.SetActive(true);

            // play particle systems
            for (int i = 0; i < myParticleSystems.Count; i++)
            {
                myParticleSystems[i].Play();
            }
        }



		MeshIsFractured?.Invoke();

        if (!shouldFadeFracturedMeshes)
        {
            return;
        }

        StartCoroutine(FadeBrokenPieces());

	}


    IEnumerator FadeBrokenPieces()
	{
     

        yield return new WaitForSeconds(fadeDelayForFracturedMeshes);

        // The Fade component is optional; without one the delay passes and nothing fades.
        Fade fade = GetComponent<Fade>();

        if (fade)
            fade.FadeOut(true);
    }


    void DisableExtraItems()
    {
        for (int i = 0; i < gameObjectsToDisable.Count; i++)
        {
            gameObjectsToDisable[i].SetActive(false);

        }
    }

    void SetPiecesKinematic(bool valueIn)
    {
        foreach (Rigidbody rigid in rigids)
        {
            // With true the pieces are frozen with their colliders off and the root collider on,
            // so the object acts as one solid; false reverses all three.
            rigid.isKinematic = valueIn;

            rigid.GetComponent<Collider>().enabled = !valueIn;

        }

		coll.enabled = valueIn;

		if(myRigidbody && activateRootRigidBodyKinematicOption)
			myRigidbody.isKinematic = valueIn;
	}


	/// <summary>
	/// Break the object with force
	/// </summary>
	public void BreakWithExplosiveForce(float force, float radius = 3, float upwardModifier = 0f, ForceMode forceMode = ForceMode.Impulse)
	{
        Break();

		// Falls back to this object's position when no explosion transform is set; pieces outside
		// the radius get no force.
		Vector3 explosionPos = explosionImpulsePosition != null ? explosionImpulsePosition.position : transform.position;

		foreach (Rigidbody rigid in rigids)
        {

			rigid.AddExplosionForce(force, explosionPos, radius, upwardModifier, forceMode);
		}
    }


    /// <summary>
    /// Collapse the object by adding a downwards force to each piece
    /// </summary>
    public void Collapse(float force, ForceMode forceMode = ForceMode.Force)
    {
        Break();

        foreach (Rigidbody rigid in rigids)
        {
            // Applied per piece straight down, so with the default Force mode lighter pieces
            // accelerate faster.
            rigid.AddForce(Vector3.down * force, forceMode);
        }
    }
}
