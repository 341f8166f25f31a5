/*
 * Registers itself as a globally reachable instance when it wakes, then immediately loads the
 * scene at build index 1.
 */
using UnityEngine;
using iGUI;

public class iGUICode_Welcome : MonoBehaviour {
    private static iGUICode_Welcome instance;
    void Awake()    {
        instance = this;                // singleton
        Application.LoadLevel(1);
    }       // Awake END
    /// <summary>
    /// Returns null until Awake has run.
    /// </summary>
    public static iGUICode_Welcome getInstance() {
        return instance;
    }       // getInstance END
    
    [HideInInspector] public iGUIRoot root1;
    
}       // iGUICode_Welcome class END
