/*
 * Each StepNScaleOver method sets the linked AimControl's aimScaleState one level below its own
 * number: step 1 sets NONE, and steps 2 to 4 set STEP1 to STEP3.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

class AimHelper : MonoBehaviour
{
    public AimControl control;

    void Step1ScaleOver()
    {
        control.aimScaleState = AimControl.AimScaleState.NONE;
    }

    void Step2ScaleOver()
    {
        control.aimScaleState = AimControl.AimScaleState.STEP1;
    }

    void Step3ScaleOver()
    {
        control.aimScaleState = AimControl.AimScaleState.STEP2;
    }

    void Step4ScaleOver()
    {
        control.aimScaleState = AimControl.AimScaleState.STEP3;
    }
}
