/*
 * Editor-creatable asset of concept art groups, which LoadingScreen searches by level to pick a
 * random sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ConceptArts", menuName = "ScriptableObjects/ConceptArts")]
public class ConceptArtsSO : ScriptableObject
{
    public List<LoadingScreen.ConceptArts> conceptArts = new List<LoadingScreen.ConceptArts>();
}
