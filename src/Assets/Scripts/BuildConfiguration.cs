/*
 * Exposes the build type through a static instance claimed by the first Awake.
 */
using UnityEngine;

public class BuildConfiguration : MonoBehaviour
{
    public static BuildConfiguration instance;

    public BuildType BuildType;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }
}
