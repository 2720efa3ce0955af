/*
 * Sends an install ping from a coroutine when the network is reachable, and records success in
 * PlayerPrefs so later runs skip it.
 */
using UnityEngine;

public class PrisaTra
{
	public static void Register_Install(MonoBehaviour obj)
	{
		obj.StartCoroutine(Register_Install());
	}
	
    static System.Collections.IEnumerator Register_Install()
    {
        string install_url = "http://www.tracker.example/mtx.php?app=MOP&pla=AND&sc=GAM";
        if (PlayerPrefs.GetInt("Mop_Install") != 12345 && Application.internetReachability != NetworkReachability.NotReachable)
        {
			WWW request = new WWW(install_url);
			yield return request;
			if(request.error == null)
			{
				PlayerPrefs.SetInt("Mop_Install", 12345);	
			}
        }
	    yield return null;
    }
}
