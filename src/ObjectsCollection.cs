/*
 * Asset type that holds only constant path, name and extension strings.
 */
using UnityEngine;

public class ObjectsCollection : ScriptableObject
{
    private const string _Path = "Resources/Animator/Items";
    private const string _AssetName = "New Item Collection";
    private const string _AssetExtension = ".asset";
}
