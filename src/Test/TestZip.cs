/*
 * On the Windows editor only, an OnGUI button synchronously extracts 1.zip from the project's
 * Assets folder (Application.dataPath) into that same folder.
 */
using UnityEngine;

namespace Test
{
    public class TestZip : MonoBehaviour
    {
        private const string TAG = "TestZip";
        private string testFilePath = string.Empty;

        public void Start()
        {
            testFilePath = Application.dataPath;
            LogUtils.d(TAG, testFilePath);
        }

        void OnGUI()
        {
            if ((Application.platform == RuntimePlatform.WindowsEditor) && GUI.Button(new Rect(900, 1500, 200, 100), "TestUnZip"))
            {
                ZipUtils.DecompressSync(testFilePath + "/1.zip" ,testFilePath);
            }
        }
    }
}
