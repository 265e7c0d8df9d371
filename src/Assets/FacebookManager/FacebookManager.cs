/*
 * Initializes the Facebook SDK if needed and reports app activation at startup and whenever the
 * app resumes.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour
{


    private void Awake()
    {

        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            //Handle FB.Init
            FB.Init(() =>
            {
                FB.ActivateApp();
            });
        }

    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is false on resume. Pausing itself does nothing here.
        if (!pauseStatus)
        {
            //app resume
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }
    }
}
