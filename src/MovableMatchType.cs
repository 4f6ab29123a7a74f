/*
 * Holds a MatchType label that MovableReceptacle compares on entering objects.
 */
using UnityEngine;

public class MovableMatchType : MonoBehaviour
{
    public enum MatchType
    {
        None,
        Alpha,
        Bravo,
        Charlie,
        Delta,
        Echo,
        Foxtrot,
        Golf,
        Hotel,
        India,
        Juliett,
        Kilo,
        Lima,
        Mike,
    }

    public MovableMatchType.MatchType matchType;
}
