using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

[Serializable]
[ProtoContract]
public class TrapGrinder : Gameplay
{
    [Space(4f)]
    public bool autoStart = true;
    [SerializeField]
    private AudioClip rotatingGrinder;
    [SerializeField, Tooltip("We need to attach the audio source to one of the moving trap item so the sound is accurate with the moving trap")]
    private AudioSource myAudioSource;

    [SerializeField, Space(4f)]
    private GameObject forbiddenCreatureTile;

    public bool isSaw = false;
    [ConditionalHide("isSaw", true)][SerializeField]
    private float[] delays;
    private ProjectileRotate[] randomRotations;

    [SerializeField, ConditionalHide("isSaw", true), Tooltip("Grinder rotation direction")]
    private GrinderRotationType GrinderRotation = GrinderRotationType.RotationY;

    [SerializeField, Tooltip("If the grinder is oriented with the Z world or not")]
    GrinderOrientation grinderOrientation;

    [SerializeField, Range(1,9), Tooltip("The length of the grinder, each number represents a length in meter x3 - Should be 1,3,5,7 or 9")]
    private int grinderLength = 1;

    [Tooltip("Tile used to prevent firecamp placement"), SerializeField]
    private GameObject navigationTile;

    private enum GrinderOrientation
    {
        DirectionZ,
        DirectionX,
    }

    public enum GrinderRotationType
    {
        RotationX,
        RotationY,
        RotationZ,
    }

    public GameObject grinderRails;
    public GameObject grinders;

    [SerializeField]
    private Transform[] trGrinders = null;

    int RotatingZOrientation { get; set; } = 1; //used to inverse the grinder rotation

    private List<CustomPosition> customPositions = new List<CustomPosition>();

    public float grinderMoveSpeed = 10f;
    private float grinderRotateSpeed = 10f;
    float percModifier = 10f;

    /// <summary>
    /// Setup stops early when saw delays don't match the grinder count, because StartDelayMovement
    /// indexes delays by grinder order. No positions are then recorded and nothing moves.
    /// </summary>
    private void Start()
    {
        //Apply the world size on the rails to correctly scale them up
        grinderRails.transform.localScale = new Vector3(1, 1, grinderLength);
        navigationTile.transform.localScale = new Vector3(1, 1, grinderLength);


        // Children are collected only when none were assigned. GetComponentsInChildren also
        // returns the grinders root itself, which is why the loop below skips it by name.
        if (grinders && trGrinders.Length < 1)
        {
            trGrinders = grinders.GetComponentsInChildren<Transform>();
        }

        if (trGrinders.Length < 1)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No grinder gameplay found! Aborting.", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        if(isSaw && delays.Length != trGrinders.Count(t => t.name != grinders.name))
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "Mismatch between the delays' length and the traps amount!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
            return;
        }

        /*
         * New grinder system added. Depending on the object's name and orientation, the max start and end point won't be the same.
         * The loop will cycle through all the children to do it automatically.
         */ 
        
        //Assign the start and default pos so we can change the first one when we invert rotation which re-use the second function only
        Vector3 endPos = transform.position + transform.TransformDirection(Vector3.forward) * (grinderLength * 3) / 2 - transform.TransformDirection(Vector3.forward) * 0.5f;
        Vector3 startPos = transform.position - transform.TransformDirection(Vector3.forward) * (grinderLength * 3) / 2 + transform.TransformDirection(Vector3.forward) * 0.5f; 

        //Spawn the tile that prevent firecamp placement
        for (int i = 0; i < grinderLength / 2; i++)
        {
            Instantiate(forbiddenCreatureTile, Utils.RoundPosition(transform.position + transform.TransformDirection(Vector3.forward) * (i + 1) * PlayerMovement.Instance.gridSize), Quaternion.identity, forbiddenCreatureTile.transform.parent);
            Instantiate(forbiddenCreatureTile, Utils.RoundPosition(transform.position - transform.TransformDirection(Vector3.forward) * (i + 1) * PlayerMovement.Instance.gridSize), Quaternion.identity, forbiddenCreatureTile.transform.parent);
        }

        //Parse all the children gameObject to get the max values
        foreach (Transform grinder in trGrinders)
        {
            if (grinder.name == grinders.name)
                continue; //skip the parent

            // Only the travel axis takes the rail end. The other axis and the height are copied
            // from the grinder, so each child slides on its own line.
            endPos = new Vector3
                (
                     grinderOrientation == GrinderOrientation.DirectionZ ? grinder.position.x : endPos.x,
                     grinder.position.y,
                     grinderOrientation == GrinderOrientation.DirectionZ ? endPos.z : grinder.position.z
                );

            startPos = new Vector3
                (
                    grinderOrientation == GrinderOrientation.DirectionZ ? grinder.position.x : startPos.x,
                    grinder.position.y,
                    grinderOrientation == GrinderOrientation.DirectionZ ? startPos.z : grinder.position.z
                );

            //Save the default position to reset easily
            Vector3 defaultPos = grinder.position;

            //We add the gameobject reference if we need to change the start and endpos of the trap (in case of aspects changes like direction change or else for example)
            customPositions.Add(new CustomPosition
                {
                    endPos = endPos,
                    startPos = startPos,
                    grinder = grinder,
                    defaultPos = defaultPos,
                    trapRotation = isSaw ? grinder.GetComponentInChildren<TrapRotate>() : null,
                });
        }

        //No need for more setup
        grinderRotateSpeed = grinderMoveSpeed * 10;

        if(!myAudioSource)
        { 
            myAudioSource = GetComponentInChildren<AudioSource>(true);
        }
        if (!myAudioSource)
        {
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "No audio source found!", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
        }
        else
        {
            //Then attach them to the first grinder part for audio (missing sound parameter aka blender)
            myAudioSource.transform.SetParent(trGrinders[0]);
        }



        if (autoStart)
        {
            UpdateGamePlay();
        }
    }

    public class CustomPosition 
    {
        public Transform grinder;
        public Vector3 endPos;
        public Vector3 startPos;
        public Vector3 defaultPos;
        public TrapRotate trapRotation;
    }

    /// <summary>
    /// Switching off stops every coroutine before the reset, otherwise the movement loops would
    /// keep pulling the grinders away from defaultPos.
    /// </summary>
    public override void UpdateGamePlay()
    {
        base.UpdateGamePlay();
        if (!IsGamePlayActive)
        {
            StopAllCoroutines();

            ResetGrinderPosition();
            return;
        }

        StartCoroutine(StartDelayMovement());
    }

    /// <summary>
    /// This is a trick to get the movement of two traps that are moving on the same axis but need to be in the opposite direction
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartDelayMovement()
    {
        int i = 0;
        while (i < customPositions.Count)
        {
            //Start the two sequences but with the correct position
            if(isSaw)
            { 
                yield return new WaitForSeconds(delays[i]);
            }

            StartCoroutine(StartMovement(customPositions[i]));

            if(!isSaw)
            {
                StartCoroutine(RotateGrinder(customPositions[i]));
            }
            else
            {
                customPositions[i].trapRotation.StartRotation();
            }
            yield return null;
            i++;
        }

        yield return null; ;
    }

    private void ResetGrinderPosition()
    {
        foreach (CustomPosition cp in customPositions)
        {
            cp.grinder.transform.position = cp.defaultPos;

            if(isSaw)
            {
                //The saws need this because they have differents speeds
                cp.trapRotation.StopRotation();
                cp.trapRotation.ResetSpeed();
            }
        }
        PlayAudio(false);
    }

    /// <summary>
    /// This runs one out-and-back cycle and then restarts itself, so it ends only through
    /// StopAllCoroutines. The saw X spin is negated on the way back and restored afterwards, so
    /// each cycle ends with the starting sign.
    /// </summary>
    private IEnumerator StartMovement(CustomPosition cP)
    {
        if(myAudioSource && !myAudioSource.isPlaying)
            PlayAudio(true);

        RotatingZOrientation = -1;
        yield return StartCoroutine(Move(true, cP));
        RotatingZOrientation = 1;
        if(isSaw && cP.trapRotation != null)
            cP.trapRotation.rotationSpeedX *= -1;
        yield return StartCoroutine(Move(false, cP));
        if(isSaw && cP.trapRotation != null)
            cP.trapRotation.rotationSpeedX *= -1;

        StartCoroutine(StartMovement(cP));
    }

    /// <summary>
    /// Each grinder orbits the trap origin. After every step its cross-axis coordinate is pinned
    /// back to startPos, so the orbit cannot drift it off the rail.
    /// </summary>
    private IEnumerator RotateGrinder(CustomPosition cP)
    {
        //Rotate the grinder on local X or Y axis
        Vector3 orientation = transform.up;

        if(GrinderRotation == GrinderRotationType.RotationZ)
        {
            orientation = transform.forward;
        }
        else if(GrinderRotation == GrinderRotationType.RotationX)
        {
            orientation = transform.right;
        }

        // RotatingZOrientation is shared by all grinders, so the last StartMovement to switch it
        // sets the spin direction for every grinder.
        while (true)
        {
            cP.grinder.RotateAround(transform.position, orientation, (Time.deltaTime * grinderRotateSpeed) * RotatingZOrientation);

            if (grinderOrientation == GrinderOrientation.DirectionZ)
                cP.grinder.position = new Vector3(cP.startPos.x, cP.grinder.position.y, cP.grinder.position.z);
            else
                cP.grinder.position = new Vector3(cP.grinder.position.x, cP.grinder.position.y, cP.startPos.z);

            yield return new WaitForEndOfFrame();
        }
    }

    /*
     *  Move the grinders to what side? Z or X, invert direction?
     */ 
     private IEnumerator Move(bool isMovingZPlus, CustomPosition cP)
     {
         float t = 0;
         float dist = 0;

         Vector3 currentPos = cP.grinder.transform.position;
         if(!isMovingZPlus)
         {
             dist = Vector3.Distance(currentPos, cP.startPos);

             while (t < 1f)
             {
                if(dist != 0 && percModifier != 0)
                    t += Time.deltaTime * (grinderMoveSpeed/percModifier) / dist;

                cP.grinder.position = Vector3.Lerp(currentPos, cP.startPos, t);

                if (Vector3.Distance(cP.grinder.position, cP.startPos) <= 0.1f)
                    yield break;

                yield return new WaitForEndOfFrame();
             }
         }
         else
         {
             dist = Vector3.Distance(currentPos, cP.endPos);

             while (t < 1f)
             {
                if(dist != 0 && percModifier != 0)
                    t += Time.deltaTime * (grinderMoveSpeed / percModifier) / dist;

                //the child is always move relatively to the parent transform

                cP.grinder.position = Vector3.Lerp(currentPos, cP.endPos, t);

                if (Vector3.Distance(cP.grinder.position, cP.endPos) <= 0.1f)
                 yield break;

                yield return new WaitForEndOfFrame();
             }
         }

         yield return new WaitForEndOfFrame();
     }

    private void PlayAudio(bool shouldPlay)
    {
        if(!myAudioSource)
            return;

        if(shouldPlay)
        {
            myAudioSource.clip = rotatingGrinder;
            myAudioSource.Play();
        }
        else
        {
            myAudioSource.Stop();
        }
    }
}
