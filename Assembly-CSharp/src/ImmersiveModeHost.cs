/*
 * Keeps a scene object alive across scene loads and forwards immersive-mode requests to
 * ImmersiveModeBridge.
 */
using System;
using UnityEngine;

public class ImmersiveModeHost : MonoSingleton<ImmersiveModeHost> {
    public void EnableImmersiveMode() {
        ImmersiveModeBridge.enableImmersiveMode();
    }
    private void Awake() {
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
    }
}
