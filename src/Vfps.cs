/*
 * Shows frames per second on a Text, recomputing about four times a second from frames counted
 * over elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class Vfps : MonoBehaviour {

    Text fpsText;
    void OnEnable()
    {
        fpsText = GetComponent<Text>();
        int frameCount = 0;
        double dt = 0.0;
        double fps = 0.0;
        double updateRate = 4.0;  // 4 updates per sec.

        Observable.EveryUpdate()
            .TakeUntilDisable(this)
            .Subscribe(_ =>
            {
                ++frameCount;
                dt += Time.deltaTime;
                // E.g. 16 frames over 0.26 s give about 62 fps; subtracting the window instead of
                // zeroing carries the 0.01 s excess into the next sample.
                if (dt > 1.0 / updateRate)
                {
                    fps = frameCount / dt;
                    frameCount = 0;
                    dt -= 1.0 / updateRate;
                }

                // The format prints nothing for zero, so the text stays empty until the first
                // sample.
                fpsText.text = fps.ToString("###");
            })
            .AddTo(this);

    }
}
