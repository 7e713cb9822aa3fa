// Stand-in for Standard Assets' cross-platform TouchPad (UnityStandardAssets.CrossPlatformInput):
// only what the project calls, the pad's instance and its sensitivity setting.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class TouchPad : MonoBehaviour
    {
        public static TouchPad instance;
        public float sensitivity;

        void OnEnable() { instance = this; }

        public void ResetSensitivity() { sensitivity = DataManager.instance.SensitivityState; }
    }
}
