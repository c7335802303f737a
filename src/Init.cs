/*
 * Sets up and runs the driving scene. Awake reads saved Prefs, spawns the chosen truck at its
 * saved pose or the tagged spawn point, and spawns a trailer when a job is active. Start applies
 * resolution and quality settings, builds the job's navigation route, renders a reflection
 * cubemap, and switches the Map children enabled in Awake back off. A coroutine tracks route
 * progress along the route's splines, and another keeps reflections, cab emission, exposure and
 * the sun light in step with the sky's day/night state. SaveGame writes time, truck pose, trailer
 * rotation, route progress and fuel back to Prefs on pause or quit.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.PostProcessing;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Must sit on an object that also carries a Camera and a VehicleCameraController, because Awake,
/// Update and RenderCubeMap call GetComponent on this object and Update moves and turns this
/// transform during the intro.
/// </summary>
public class Init : MonoBehaviour
{

	/// <summary>
	/// When true, the RCC mobile controller is forced on every platform. When false, the Windows
	/// editor and player get keyboard control, and every other platform gets mobile control plus
	/// the intro camera animation.
	/// </summary>
	public bool setMobileButtons;

	public TOD_Sky sky;

	VehicleCameraController vcc;

	GameObject truck;

	Transform trailerTransform;

	/// <summary>
	/// Set only at the end of ShakeMotor; it switches Update from the orbiting intro shot to the
	/// move behind the truck.
	/// </summary>
	bool isEngineStarted;
	/// <summary>
	/// Set once the intro camera has settled at a field of view of 60 and the camera controller has
	/// been enabled.
	/// </summary>
	bool isCamActivated;
	/// <summary>
	/// Set by JoinTrailer; Update then uses the orbit distances instead of a fixed 10 units behind
	/// the truck.
	/// </summary>
	bool isTrailer;

	/// <summary>
	/// Shared materials taken from the cab, so the emission colour set in
	/// _UpdateReflectionIntensity reaches every renderer using them. SetTruck refreshes both after
	/// the truck changes.
	/// </summary>
	Material interior;
	Material wheel;

	PostProcessingBehaviour behaviour;
	/// <summary>
	/// Colour grading settings read from the post profile. Every change here is written back to
	/// behaviour.profile before it has any effect.
	/// </summary>
	ColorGradingModel.Settings cgm;

	/// <summary>
	/// When false, the saved truck position and the saved trailer rotation are ignored in favour of
	/// spawn points and the truck's heading.
	/// </summary>
	public bool RememberPosition = true;
	public bool startAnimate;

	[HideInInspector]
	public bool isPostEffectsOn;

	[HideInInspector]
	public Transform _navPath;

	[HideInInspector]
	public bool isInterior = true;

	/// <summary>
	/// Becomes true when the fade-in overlay has been destroyed in Update.
	/// </summary>
	private bool isLoaded;
	/// <summary>
	/// Set at the end of Start; the fade-in in Update does not begin before it.
	/// </summary>
	private bool isMapSet;

	/// <summary>
	/// Route progress loaded from Prefs in Awake and parsed by CalculateNavigationLength. Each
	/// segment is stored as "name:completed:length|", trailing bar included.
	/// </summary>
	private string savedPercentage = string.Empty;

	void Awake()
	{
		// On the first run, Tier1 graphics get Resolution 2, which halves the screen size in
		// SetResolution, and other tiers get post effects. Two trucks are granted and the tutorial
		// is shown with the player's name.
		if (Prefs.FirstRun)
		{
			if (Graphics.activeTier.ToString() == "Tier1")
			{
				Prefs.Resolution = 2;
			}
			else
			{
				Prefs.PostEffects = true;
			}

			Prefs.SetTruckBought("Renault");
			Prefs.SetTruckBought("CurtainSide");

			Instantiate(Resources.Load("Tutorial"), GameObject.Find("UI").transform);
			GameObject.Find("UI").transform.Find("Tutorial(Clone)/Start/Page1/Shadow/Welcome").GetComponent<Text>().text = "Welcome " + Prefs.Player;
			Prefs.FirstRun = false;
		}

		// The dashboard fill holds saved fuel; SaveGame reads it back from the same image.
		GameObject.Find("UI/DashBoard/Fuel/Radial").GetComponent<Image>().fillAmount = Prefs.Fuel;

		Transition = GameObject.Find("UI").transform.Find("Transition").gameObject;
		Transition.SetActive(true);

		// Map children other than Cities and LoadMap, and every city, are active from here until
		// the end of Start, which switches them off again.
		foreach (Transform t in GameObject.Find("Map").transform)
		{
			if (t.name != "Cities" && t.name != "LoadMap")
			{
				t.gameObject.SetActive(true);
			}
		}

		foreach (Transform t in GameObject.Find("Map/Cities").transform)
		{
			t.gameObject.SetActive(true);
		}

		sky = FindObjectOfType<TOD_Sky>();
		vcc = GetComponent<VehicleCameraController>();


		// A saved time of zero means none was stored, so the sky starts today at noon, expressed
		// as DateTime ticks.
		if (Prefs.Time == 0)
		{
			Prefs.Time = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 12, 00, 00).Ticks;
		}

		sky.Cycle.Ticks = Prefs.Time;
		savedPercentage = Prefs.NavPercentage;


		if (setMobileButtons)
		{
			RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
		}
		else
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			{
				RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
			}
			else
			{
				startAnimate = true;
				RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
			}
		}

		string trckName = Prefs.CurrentTruck;
		// The prefab is loaded from Resources "Truck/<name>" under the "Truck" object. The clone
		// is renamed without "(Clone)" so the path at 137 and later lookups by truck name resolve.
		truck = (GameObject)Instantiate(Resources.Load("Truck/" + trckName), GameObject.Find("Truck").transform);
		truck.name = trckName;

		// A saved position of exactly Vector3.zero counts as no saved position.
		if (Prefs.LastPosition != Vector3.zero && RememberPosition)
		{
			truck.transform.position = Prefs.LastPosition;
			truck.transform.rotation = Prefs.LastRotation;
		}
		else
		{
			if (GameObject.FindWithTag("SpawnPoint"))
			{
				truck.transform.position = GameObject.FindWithTag("SpawnPoint").transform.position;
				truck.transform.rotation = GameObject.FindWithTag("SpawnPoint").transform.rotation;
			}
		}

		// The traffic spawner is moved from the camera rig onto the truck and then centred on it.
		// The second lookup depends on the truck having been renamed at 120.
		GameObject.Find("Truck/Camera/TrafficSpawner").transform.parent = truck.transform;
		GameObject.Find("Truck/" + trckName + "/TrafficSpawner").transform.localPosition = Vector3.zero;

		// A JobID of 0 means there is no active job, so no trailer is spawned.
		if (Prefs.Job.JobID != 0)
		{
			SpawnTrailer();
		}

		KMLeft = GameObject.Find("UI/DashBoard/Nav/Text/KmLeft").GetComponent<Text>();
		NavPercImage = GameObject.Find("UI/DashBoard").transform.Find("NavPercentage").GetComponent<Image>();

		interior = truck.transform.Find("Chassis/Head/Interior/Interior").GetComponent<MeshRenderer>().sharedMaterials[0];
		wheel = truck.transform.Find("Chassis/Head/Interior/Wheel").GetComponent<MeshRenderer>().sharedMaterials[0];

		sky.UpdateCelestials();
		_UpdateReflectionIntensity();
	}

	void Start()
	{
		// A stored width of 0 means the native screen size has not been recorded yet. The first
		// size recorded becomes the base that SetResolution divides.
		if (PlayerPrefs.GetInt("width", 0) == 0)
		{
			PlayerPrefs.SetInt("width", Screen.width);
			PlayerPrefs.SetInt("height", Screen.height);
		}

		// A Resolution of 1 means native size, so no resize is made.
		if (Prefs.Resolution != 1)
		{
			SetResolution(Prefs.Resolution);
		}

		isPostEffectsOn = Prefs.PostEffects;

		// Creates behaviour and cgm through _setPostEffects when post effects are on; the exposure
		// block below depends on that.
		LoadSettings();

		if (GameObject.Find("UI") &&
		    GameObject.Find("UI/DashBoard/TruckDamage/Radial"))
		{
			GameObject.Find("UI/DashBoard/TruckDamage/Radial").GetComponent<Image>().fillAmount = Prefs.TruckDamage;
		}

		// With the trailer attached, the route is built and shown. With a job but no attached
		// trailer, it is built hidden, and ConnectTrailer reveals it later.
		if (Prefs.IsTrailerContacted)
		{
			SetNavigation(true, true);
		}
		else
		{
			if (Prefs.Job.JobID != 0)
			{
				SetNavigation(true, false);
			}
		}

		// Starting exposure is 0 by day and 1.5 at night. Marking that end as reached keeps
		// _UpdateReflectionIntensity from ramping until the sky changes phase.
		if (sky.IsDay)
		{
			this.exposure = 0;
			daySet = true;
		}
		else
		{
			this.exposure = 1.5f;
			nightSet = true;
		}

		if (isPostEffectsOn)
		{
			cgm.basic.postExposure = exposure;
			behaviour.profile.colorGrading.settings = cgm;
		}

		StartCoroutine(UpdateReflectionIntensity());
		// Runs after the truck has been placed, because the cubemap is rendered from a point above
		// it.
		RenderCubeMap();

		foreach (Transform t in GameObject.Find("Map").transform)
		{
			if (t.name != "Cities" && t.name != "LoadMap")
			{
				t.gameObject.SetActive(false);
			}
		}

		foreach (Transform t in GameObject.Find("Map/Cities").transform)
		{
			t.gameObject.SetActive(false);
		}

		// Without the intro, the camera controller is enabled at once and the engine is handled
		// immediately through KillOrStartEngine(false).
		if (startAnimate)
		{
			SetStartAnim();
		}
		else
		{
			vcc.enabled = true;
			truck.GetComponent<RCC_CarControllerV3>().KillOrStartEngine(false);
		}

		isMapSet = true;

		// Members get the ads SDK initialised with the Android or iOS app id, and an empty id on
		// any other platform. The interstitial and banner objects are enabled for them. The
		// rewarded video object is enabled for everyone.
		if (Prefs.member)
		{
			string android = "YOUR_ADMOB_ANDROID_APP_ID";
			string ios = string.Empty;

			string appId = string.Empty;

			if (Application.platform == RuntimePlatform.Android)
			{
				appId = android;
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				appId = ios;
			}

			MobileAds.Initialize(appId);

			GameObject.Find("Assets/Ads").transform.Find("Interstitial").gameObject.SetActive(true);
			GameObject.Find("Assets/Ads").transform.Find("Banner").gameObject.SetActive(true);
			
		}

		GameObject.Find("Assets/Ads").transform.Find("RewardedVideo").gameObject.SetActive(true);
	}

	/// <summary>
	/// Loads the trailer prefab named after the job and marks its TruckDamage as a trailer. On Low
	/// quality its body shaders become Mobile/Diffuse; this changes the shared materials. An
	/// unattached trailer is parked, kinematic, at the origin city's TrailerSpawn; otherwise it is
	/// joined straight away.
	/// </summary>
	public void SpawnTrailer()
	{
		GameObject trailer = (GameObject)Instantiate(Resources.Load("Trailer/" + Prefs.Job.Name), GameObject.Find("Truck").transform);
		trailer.name = Prefs.Job.Name;

		trailerTransform = trailer.transform;

		trailer.AddComponent<TruckDamage>().isTrailer = true;

		string mobileShader = "Standard";

		if (Prefs.Quality == "Low")
		{
			mobileShader = "Mobile/Diffuse";
		}

		trailer.transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find(mobileShader);

		if (trailer.transform.Find("Chassis/Body").childCount > 0)
		{
			foreach (Transform t in trailer.transform.Find("Chassis/Body").transform)
			{
				if (t.GetComponent<MeshRenderer>())
				{
					t.GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find(mobileShader);
				}
			}
		}

		GameObject.Find("UI/DashBoard/BottomBg/CurrentJob").GetComponent<Text>().text = "To: " + Prefs.Job.To + ", " + TsTools.MoneyStr(Prefs.Job.Reward);

		if (!Prefs.IsTrailerContacted)
		{
			// If the player's "PlayerTraffic" collider lies within 7 units of the trailer spot,
			// the truck is moved to the current city's TruckSpawn so that it is not standing where
			// the trailer appears.
			Collider[] hitColliders = Physics.OverlapSphere(GameObject.Find("Areas/SpawnPoints/" + Prefs.Job.From + "/TrailerSpawn").transform.position, 7);

			foreach (Collider col in hitColliders)
			{
				if(col.name == "PlayerTraffic")
				{
					truck.transform.position = GameObject.Find("Areas/SpawnPoints/" + Prefs.CurrentCity + "/TruckSpawn").transform.position;
					truck.transform.rotation = GameObject.Find("Areas/SpawnPoints/" + Prefs.CurrentCity + "/TruckSpawn").transform.rotation;
				}
			}

			trailer.GetComponent<Rigidbody>().isKinematic = true;
			trailer.transform.position = GameObject.Find("Areas/SpawnPoints/" + Prefs.Job.From + "/TrailerSpawn").transform.position;
			trailer.transform.rotation = GameObject.Find("Areas/SpawnPoints/" + Prefs.Job.From + "/TrailerSpawn").transform.rotation;
			truck.transform.Find("Static").gameObject.SetActive(true);
			trailer.transform.Find("Static").gameObject.SetActive(true);

			// The guide arrow pointing at the trailer is shown only when the truck is outside the
			// origin city's delivery box.
			if (!GameObject.Find("Areas/DeliverAreas/" + Prefs.Job.From).GetComponent<BoxCollider>().bounds.Contains(truck.transform.position))
			{
				GameObject.Find("Truck").transform.Find("Arrow").GetComponent<UnityStandardAssets.Cameras.LookatTarget>().SetTarget(trailer.transform);
				GameObject.Find("Truck").transform.Find("Arrow").GetComponent<UnityStandardAssets.Utility.FollowTarget>().target = truck.transform.Find("Chassis/Head");

				GameObject.Find("Truck").transform.Find("Arrow").gameObject.SetActive(true);
			}
		}
		else
		{
			JoinTrailer();
		}
	}

	/// <summary>
	/// The attach flag and the trailer's current rotation are stored before JoinTrailer, so
	/// JoinTrailer keeps the trailer's heading when RememberPosition is on. It then reveals the
	/// route that Start built hidden, so _navPath must already exist.
	/// </summary>
	public void ConnectTrailer()
	{
		Prefs.IsTrailerContacted = true;
		Prefs.LastTrailerRotation = trailerTransform.rotation;
		JoinTrailer();

		GameObject.Find("Truck").transform.Find("Arrow").gameObject.SetActive(false);
		GameObject.Find("UI/Controls/ConnectTrailer").SetActive(false);
		SetNavigation(false, true);
	}

	/// <summary>
	/// Couples the trailer to the truck with its ConfigurableJoint. The truck is turned to the
	/// trailer's heading while the anchor is set and then turned back. The trailer is positioned so
	/// its ConnectPoint meets the truck's, and it is made non-kinematic so the joint drives it.
	/// </summary>
	void JoinTrailer()
	{
		GameObject trailer = trailerTransform.gameObject;
		isTrailer = true;

		truck.transform.Find("Static").gameObject.SetActive(false);
		trailer.transform.Find("Static").gameObject.SetActive(false);

		Quaternion trailerRot = Quaternion.identity;
		Quaternion truckRot = truck.transform.rotation;

		// An identity rotation counts as no saved rotation, so the trailer takes the truck's
		// heading instead.
		if (Prefs.LastTrailerRotation != trailerRot && RememberPosition)
		{
			trailerRot = Prefs.LastTrailerRotation;
		}
		else
		{
			trailerRot = truck.transform.rotation;
		}

		trailer.transform.rotation = trailerRot;

		truck.transform.rotation = trailer.transform.rotation;

		trailer.GetComponent<ConfigurableJoint>().connectedBody = truck.GetComponent<Rigidbody>();
		trailer.GetComponent<ConfigurableJoint>().connectedAnchor = new Vector3(0, truck.transform.Find("Static/ConnectPoint").transform.localPosition.y, truck.transform.Find("Static/ConnectPoint").transform.localPosition.z);

		truck.transform.rotation = truckRot;

		Vector3 con = truck.transform.Find("Static/ConnectPoint").transform.position;
		Vector3 localPos = trailer.transform.Find("Static/ConnectPoint").localPosition;

		// Places the trailer so its connect point meets the truck's. The trailer's local connect
		// offset, with y made positive, is rotated by the trailer's yaw minus 180. For example, a
		// yaw of 180 and a local point of (0,-1.2,5) put the trailer origin at the truck's point
		// plus (0,1.2,5).
		trailer.transform.position = con + (Quaternion.Euler(0, trailer.transform.eulerAngles.y - 180, 0) * new Vector3(0f, Mathf.Abs(localPos.y), localPos.z));

		trailer.GetComponent<Rigidbody>().isKinematic = false;
		trailer.GetComponent<ConfigurableJoint>().connectedAnchor = new Vector3(0, truck.transform.Find("Static/ConnectPoint").transform.localPosition.y, truck.transform.Find("Static/ConnectPoint").transform.localPosition.z);

		vcc.mouseOrbit.SetTrailer();
	}

	/// <summary>
	/// Always clears in-memory progress; savedPercentage is re-parsed once the length calculation
	/// starts. With instantiate, any old route is replaced by a new root turned 180 degrees about X
	/// at y -2. It holds the origin's Exit piece, the destination's Enter piece, and every Roads
	/// and Junction piece listing this origin with this destination. A parking marker goes at the
	/// destination. Progress tracking starts only when the route is active.
	/// </summary>
	public void SetNavigation(bool instantiate, bool setActive)
	{
		navperc.Clear();

		if (instantiate)
		{
			if (GameObject.Find("NavigationPath"))
			{
				Destroy(GameObject.Find("NavigationPath"));
			}

			GameObject go = new GameObject();
			go.name = "NavigationPath";
			go.transform.rotation = Quaternion.Euler(180, 0, 0);
			go.transform.position = new Vector3(0, -2, 0);

			if (!setActive)
			{
				go.SetActive(false);
			}

			GameObject original = Resources.Load("Navigation") as GameObject;
			Instantiate(original.transform.Find("City/" + Prefs.Job.From + "Exit"), go.transform);
			Instantiate(original.transform.Find("City/" + Prefs.Job.To + "Enter"), go.transform);

			foreach (Transform trs in original.transform.Find("Roads").transform)
			{
				NavigationPath np = trs.GetComponent<NavigationPath>();

				foreach (NavigationPath.Navigate m in np.NavigateTo)
				{
					if (m.From.ToString() == Prefs.Job.From)
					{
						foreach (Custom.Cities city in m.To)
						{
							if (city.ToString() == Prefs.Job.To)
							{
								// A piece is copied once for each matching destination entry, so a
								// destination listed twice yields two copies.
								Instantiate(trs, go.transform);
							}
						}
					}
				}
			}

			foreach (Transform trs in original.transform.Find("Junction").transform)
			{
				NavigationPath np = trs.GetComponent<NavigationPath>();

				foreach (NavigationPath.Navigate m in np.NavigateTo)
				{
					if (m.From.ToString() == Prefs.Job.From)
					{
						foreach (Custom.Cities city in m.To)
						{
							if (city.ToString() == Prefs.Job.To)
							{
								Instantiate(trs, go.transform);
							}
						}
					}
				}
			}

			Transform deliveryAreas = GameObject.Find("Areas/DeliverAreas/" + Prefs.Job.To).transform;

			Instantiate(Resources.Load("ParkSpot"), 
						deliveryAreas.Find("ParkPoint").position, 
						deliveryAreas.Find("ParkPoint").rotation, 
						deliveryAreas);

			_navPath = go.transform;


			if (setActive)
			{
				StartCoroutine(CalculateNavigationLength());
			}
		}
		else
		{
			if (setActive)
			{
				_navPath.gameObject.SetActive(true);
				StartCoroutine(CalculateNavigationLength());
			}
		}
	}

	/// <summary>
	/// Stops progress tracking through the flag and StopCoroutine, clears saved progress in Prefs
	/// and in memory, hides the progress image and destroys the route. KMLeft, NavPercImage and
	/// _navPath must already be set.
	/// </summary>
	public void FinishJob()
	{
		_calculatePerc = false;
		navperc.Clear();
		Prefs.NavPercentage = string.Empty;
		savedPercentage = string.Empty;

		KMLeft.text = string.Empty;
		_percTotatlKm = 0;
		_navPercTotalLength = 0;
		_navPercFinishedLength = 0;
		_navYuzde = 0;

		if (leftLength != null) StopCoroutine(leftLength);
		NavPercImage.gameObject.SetActive(false);

		Destroy(_navPath.gameObject);
	}

	/// <summary>
	/// After one second, sums the Length of every route child whose name has no "-"; both
	/// coroutines skip such children. It then restores saved segments, resets the progress image
	/// and starts CalculateLeftLength.
	/// </summary>
	IEnumerator CalculateNavigationLength()
	{
		yield return new WaitForSeconds(1);

		float totalLenght = 0;

		foreach (Transform trs in _navPath.transform)
		{
			if (!trs.name.Contains("-"))
			{
				var spline = trs.GetComponent<FluffyUnderware.Curvy.CurvySpline>();
				totalLenght += spline.Length;
			}
		}

		_navPercTotalLength = totalLenght;


		if (savedPercentage != string.Empty)
		{
			// Drops the trailing bar before splitting. For example, "RoadA:True:350|" gives Name
			// RoadA, Completed true and Lenght 350. A field that fails to parse stays at 0 or
			// false.
			string str = savedPercentage.Substring(0, savedPercentage.Length - 1);

			foreach (string s in str.Split('|'))
			{
				string name = s.Split(':')[0];
				float lenght = 0;
				bool completed = false;

				float.TryParse(s.Split(':')[2], out lenght);
				bool.TryParse(s.Split(':')[1], out completed);

				navperc.Add(new NavPercentage() { Name = name, Lenght = lenght, Completed = completed });
			}
		}

		_calculatePerc = true;
		_percTotatlKm = Prefs.Job.Km;

		NavPercImage.fillAmount = 0;
		NavPercImage.gameObject.SetActive(true);

		leftLength = StartCoroutine(CalculateLeftLength());
	}

	Coroutine leftLength;
	bool _calculatePerc;
	float _percTotatlKm;

	[HideInInspector]
	public float _navPercTotalLength;
	[HideInInspector]
	public float _navPercFinishedLength;
	[HideInInspector]
	public float _navYuzde;

	Text KMLeft;
	Image NavPercImage;

	List<NavPercentage> navperc = new List<NavPercentage>();


	/// <summary>
	/// Every 3 seconds, totals the distance covered along the route. Segments recorded as completed
	/// count at their full stored length. Other segments count at the fraction of the spline the
	/// truck has passed, nearest point, times the spline length. The loop ends once _calculatePerc
	/// is false.
	/// </summary>
	IEnumerator CalculateLeftLength()
	{
		while (_calculatePerc)
		{
			yield return new WaitForSeconds(3);

			float finishedLength = 0;

			if (!_calculatePerc) { break; }

			foreach (Transform trs in _navPath.transform)
			{

				if (!trs.name.Contains("-"))
				{
					bool findNav = false;
					NavPercentage navp = new NavPercentage();

					foreach (NavPercentage n in navperc)
					{
						if (n.Name == trs.name)
						{
							findNav = true;
							navp = n;
							break;
						}
					}

					if (findNav && navp.Completed)
					{
						finishedLength += navp.Lenght;
					}
					else
					{
						bool isStraight = true;

						// Segments whose arrows are not straight, and any name containing "enter",
						// run backwards. They use their last child as the check point, and their
						// fraction is reversed at 606.
						if ((trs.GetComponent<NavigationPath>() && !trs.GetComponent<NavigationPath>().IsArrowsStraight) || (trs.name.ToLower().Contains("enter")))
						{
							isStraight = false;
						}

						Vector3 pos;

						if (isStraight)
						{
							pos = trs.GetChild(0).transform.position;
						}
						else
						{
							pos = trs.GetChild(trs.childCount - 1).transform.position;
						}

						if (!findNav)
						{
							// A segment not yet recorded is ignored while its check point is 120
							// units or more from the truck, so segments far away do not count as
							// started.
							if ((pos - truck.transform.position).magnitude >= 120) { continue; }
						}

						var spline = trs.GetComponent<FluffyUnderware.Curvy.CurvySpline>();
						// The truck's position is converted into spline space before
						// GetNearestPointTF, which returns a fraction from 0 to 1 along the
						// spline.
						var pointInSpace = spline.transform.InverseTransformPoint(truck.transform.position);
						var leftPerc = spline.GetNearestPointTF(pointInSpace);

						if (!isStraight)
						{
							leftPerc = 1 - leftPerc;
						}

						if (leftPerc > 0)
						{
							if (!findNav)
							{
								navp = new NavPercentage() { Name = trs.name, Completed = false, Lenght = spline.Length };
								navperc.Add(navp);
								findNav = true;
							}

							if (findNav)
							{
								// Reaching 99% marks the segment complete. From then on it always
								// counts at its full length, even once the truck has moved off it.
								if (leftPerc >= 0.99)
								{
									navp.Completed = true;
								}
							}

							finishedLength += leftPerc * spline.Length;
						}

					}
				}
			}

			_navPercFinishedLength = finishedLength;


			// Equals finished divided by total, times 100. For example, a total of 2000 with 500
			// finished gives 25. With a job of 80 km, the label reads floor(80 - 0.8*25) = "60 KM"
			// and the fill is 0.25.
			_navYuzde = 100 - ((_navPercTotalLength - finishedLength) / _navPercTotalLength * 100);

			KMLeft.text = Mathf.Floor(_percTotatlKm - ((_percTotatlKm / 100) * _navYuzde)) + " KM";
			NavPercImage.fillAmount = _navYuzde / 100;
		}
	}

	/// <summary>
	/// A class, not a struct, so the entry found in navperc is changed in place when it is marked
	/// complete.
	/// </summary>
	private class NavPercentage
	{
		public string Name;
		public bool Completed;

		public float Lenght;
	}

	/// <summary>
	/// Clones the Generator child of the "Navigation" scene object under t, points its spline input
	/// at t's spline and activates it. Arrows on a route that is not straight are turned around
	/// afterwards.
	/// </summary>
	void SetNavArrows(Transform t, bool isStraight)
	{
		GameObject navGenerator = GameObject.Find("Navigation").transform.Find("Generator").gameObject;

		GameObject go = Instantiate(navGenerator, t.transform);
		go.name = "Generator";

		go.transform.Find("Spline Path").GetComponent<FluffyUnderware.Curvy.Generator.Modules.InputSplinePath>().Spline = t.GetComponent<FluffyUnderware.Curvy.CurvySpline>();
		go.SetActive(true);

		if (!isStraight)
		{
			StartCoroutine(SetNavArrows(go.transform.Find("Create GameObject").transform));
		}
	}

	/// <summary>
	/// After 0.4 seconds, resets the x and y angles of each generated child and turns it 180
	/// degrees about its local Z.
	/// </summary>
	IEnumerator SetNavArrows(Transform t)
	{
		yield return new WaitForSeconds(0.4f);

		foreach (Transform tr in t.transform)
		{
			tr.localEulerAngles = new Vector3(0, 0, tr.localEulerAngles.z - 180);
		}
	}

	/// <summary>
	/// Temporarily lifts the main camera 10 units above the truck, extends its far plane to 1500
	/// and limits culling to the listed world layers. It renders into the Resources "Cubemap", then
	/// restores mask, far plane and position in reverse order.
	/// </summary>
	public void RenderCubeMap()
	{
		Vector3 oldpos = Camera.main.transform.position;
		Camera.main.transform.position = new Vector3(truck.transform.position.x, truck.transform.position.y + 10, truck.transform.position.z);

		int camCullingMask = GetComponent<Camera>().cullingMask;
		float camFarPlane = Camera.main.farClipPlane;

		Camera.main.farClipPlane = 1500;


		int cullingMask = (1 << LayerMask.NameToLayer("Default")) |
					(1 << LayerMask.NameToLayer("Road")) |
					(1 << LayerMask.NameToLayer("PlayerBlock")) |
					(1 << LayerMask.NameToLayer("World")) |
					(1 << LayerMask.NameToLayer("Props")) |
					(1 << LayerMask.NameToLayer("Buildings")) |
					(1 << LayerMask.NameToLayer("Tree")) |
					(1 << LayerMask.NameToLayer("FarPlane"));

		GetComponent<Camera>().cullingMask = cullingMask;

		Cubemap cubemap = (Cubemap)Resources.Load("Cubemap");
		Camera.main.RenderToCubemap(cubemap);

		GetComponent<Camera>().cullingMask = camCullingMask;
		Camera.main.farClipPlane = camFarPlane;

		Camera.main.transform.position = oldpos;
	}

	/// <summary>
	/// Re-finds the truck through its RCC controller and refreshes the cab materials, so the
	/// emission tint follows the current truck.
	/// </summary>
	public void SetTruck()
	{
		truck = FindObjectOfType<RCC_CarControllerV3>().gameObject;
		interior = truck.transform.Find("Chassis/Head/Interior/Interior").GetComponent<MeshRenderer>().sharedMaterials[0];
		wheel = truck.transform.Find("Chassis/Head/Interior/Wheel").GetComponent<MeshRenderer>().sharedMaterials[0];
	}

	void Update()
	{
		// Fades the black overlay by lerping alpha toward 0 by deltaTime each frame; at 60 fps, 1
		// becomes about 0.983. The overlay is destroyed below 0.05. While alpha is above 0.7 the
		// rest of Update is skipped, so the intro camera waits for the fade.
		if (!isLoaded && isMapSet)
		{
			transitionAlpha = Mathf.Lerp(transitionAlpha, 0f, Time.deltaTime);

			Transition.GetComponent<Image>().color = new Color(0, 0, 0, transitionAlpha);

			if (transitionAlpha < 0.05f)
			{
				Destroy(Transition);
				isLoaded = true;
			}

			if (transitionAlpha > 0.7f)
			{
				return;
			}
		}

		if (startAnimate)
		{
			// Before the engine starts, the camera drifts toward animateTo, keeps looking at the
			// cab and slowly widens its field of view toward 100.
			if (!isEngineStarted)
			{
				transform.position = Vector3.Lerp(transform.position, animateTo, Time.deltaTime / 2);
				transform.LookAt(truck.transform.Find("Chassis/Head"));

				GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 100, Time.deltaTime);
			}
			else
			{
				if (!isCamActivated)
				{
					transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(15, truck.transform.eulerAngles.y, 0), Time.deltaTime * 4);

					// The follow speed starts at 10 and creeps toward 50, so the move behind the
					// truck speeds up over time.
					camLerpSpeed = Mathf.Lerp(camLerpSpeed, 50, Time.deltaTime / 100);

					transform.position = Vector3.Slerp(transform.position, truck.transform.position + transform.rotation * new Vector3(0, 1.2f, isTrailer ? -(vcc.mouseOrbit.distance + vcc.mouseOrbit._distance) : -10), Time.deltaTime * camLerpSpeed);

					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 60, Time.deltaTime * 1.8f);

					// Once the field of view is within 0.1 of 60, it is snapped to 60 and control
					// passes to the camera controller; this branch then no longer runs.
					if (GetComponent<Camera>().fieldOfView < 60.1f)
					{
						GetComponent<Camera>().fieldOfView = 60;
						vcc.enabled = true;
						isCamActivated = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the start-engine prompt and puts the camera 13 units ahead of the truck, facing it,
	/// with a narrow field of view of 20. animateTo is about 4.5 units ahead and 3 to 6 units to
	/// one side, chosen at random from the integers 3 to 5 on either side. The panels are pushed
	/// down to y -350 and the buttons scaled to zero until StartEngine plays their animations.
	/// </summary>
	public void SetStartAnim()
	{
		GameObject.Find("UI").transform.Find("StartEngine").gameObject.SetActive(true);

		transform.position = truck.transform.position + (Quaternion.Euler(10, truck.transform.eulerAngles.y - 180, 0) * new Vector3(1, 3, -13));
		animateTo = truck.transform.position + (Quaternion.Euler(10, truck.transform.eulerAngles.y - 180, 0) * new Vector3(Random.value > 0.5 ? Random.Range(-6, -3): Random.Range(3,6), Random.Range(-0.4f, 1f), -4.5f));
		GetComponent<Camera>().fieldOfView = 20;
		transform.LookAt(truck.transform.Find("Chassis/Head"));

		GameObject.Find("UI/Controls").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -350, 0);
		GameObject.Find("UI/DashBoard/BottomBg").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -350, 0);
		GameObject.Find("UI/DashBoard/Nav").GetComponent<RectTransform>().anchoredPosition = new Vector3(GameObject.Find("UI/DashBoard/Nav").GetComponent<RectTransform>().anchoredPosition.x, -350, 0);
		GameObject.Find("UI/DashBoard/RPM").GetComponent<RectTransform>().anchoredPosition = new Vector3(GameObject.Find("UI/DashBoard/RPM").GetComponent<RectTransform>().anchoredPosition.x, -350, 0);
		GameObject.Find("UI/DashBoard/Change Camera Button").GetComponent<RectTransform>().localScale = Vector3.zero;
		NavPercImage.GetComponent<RectTransform>().localScale = Vector3.zero;
		GameObject.Find("UI/DashBoard/Headlights Button").GetComponent<RectTransform>().localScale = Vector3.zero;
		GameObject.Find("UI/DashBoard/Tow Button").GetComponent<RectTransform>().localScale = Vector3.zero;
		GameObject.Find("UI/DashBoard/Fuel").GetComponent<RectTransform>().localScale = Vector3.zero;
		GameObject.Find("UI/DashBoard/TruckDamage").GetComponent<RectTransform>().localScale = Vector3.zero;
		GameObject.Find("UI/Pause").GetComponent<RectTransform>().localScale = Vector3.zero;
		GameObject.Find("UI/NavMask/Masked").GetComponent<RectTransform>().localScale = Vector3.zero;

	}

	/// <summary>
	/// Plays the dashboard animations staggered at 1, 1.3, 1.6 and 2.3 seconds. ShakeMotor runs
	/// alongside and sets isEngineStarted after about one second, which moves Update to its second
	/// phase.
	/// </summary>
	public void StartEngine()
	{
		GameObject.Find("UI/StartEngine").SetActive(false);

		StartCoroutine(StartAnim(1f, GameObject.Find("UI/DashBoard/RPM")));
		StartCoroutine(StartAnim(1f, GameObject.Find("UI/DashBoard/Nav")));

		StartCoroutine(StartAnim(1.3f, GameObject.Find("UI/DashBoard/BottomBg")));

		StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/Change Camera Button")));
		StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/Headlights Button")));
		StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/Tow Button")));
		StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/Fuel")));
		StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/DashBoard/TruckDamage")));
		StartCoroutine(StartAnim(1.6f, NavPercImage.gameObject));
		StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/NavMask/Masked")));
		StartCoroutine(StartAnim(1.6f, GameObject.Find("UI/Pause")));

		StartCoroutine(StartAnim(2.3f, GameObject.Find("UI/Controls")));
		StartCoroutine(ShakeMotor());
	}

	IEnumerator StartAnim(float wait, GameObject item)
	{
		yield return new WaitForSeconds(wait);
		item.GetComponent<Animation>().Play();
	}

	/// <summary>
	/// For one second, jitters the cab's local rotation each frame by up to 0.26 degrees on x and
	/// y, building on the previous frame's rotation. The stored rotation is restored at the end.
	/// </summary>
	IEnumerator ShakeMotor()
	{
		float duration = 1f;
		float magnitude = 0.26f;
		
		float elapsed = 0.0f;

		Transform head = truck.transform.Find("Chassis/Head").transform;
		Quaternion original = head.localRotation;

		while (elapsed < duration)
		{
			Quaternion originalCamPos = head.localRotation;

			elapsed += Time.deltaTime;

			float percentComplete = elapsed / duration;
			// Stays at 1 for the first 75% of the shake, then falls linearly to 0. At 87.5% it is
			// 1 - 0.5 = 0.5.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;

			head.localRotation = Quaternion.Euler(new Vector3(originalCamPos.eulerAngles.x + x, originalCamPos.eulerAngles.y + y, originalCamPos.eulerAngles.z));

			yield return null;
		}

		head.localRotation = original;
		isEngineStarted = true;
	}

	/// <summary>
	/// Divides the stored native size by res and forces landscape. For example, a stored 1080x1920
	/// with res 2 gives 540x960, which is swapped to 960x540. Orbit speeds and the steering wheel's
	/// screenSize are scaled by the same factor.
	/// </summary>
	public void SetResolution(float res)
	{
		int width = (int)(PlayerPrefs.GetInt("width") / res);
		int height = (int)(PlayerPrefs.GetInt("height") / res);

		if (height > width)
		{
			width = height;
			height = (int)(PlayerPrefs.GetInt("width") / res);
		}

		Prefs.Resolution = res;

		Screen.SetResolution(width, height, true);

		vcc.mouseOrbit._horizontalSpeed = vcc.mouseOrbit.horizontalSpeed * res;
		vcc.mouseOrbit._verticalSpeed = vcc.mouseOrbit.verticalSpeed * res;

		if (GameObject.Find("UI/Controls"))
		{
			GameObject.Find("UI/Controls").transform.Find("SteeeringWheel/Steering Wheel").GetComponent<SteeringWheel>().screenSize = res;
		}
	}

	/// <summary>
	/// An unrecognised quality or shadow value leaves the current setting unchanged. Errors while
	/// setting sky shadows are swallowed, so the remaining settings still apply.
	/// </summary>
	void LoadSettings()
	{
		if (Prefs.Quality == "High")
		{
			SettingMenuButtons.SetQuality("QualityHigh");
		}
		else if (Prefs.Quality == "Medium")
		{
			SettingMenuButtons.SetQuality("QualityMedium");
		}
		else if (Prefs.Quality == "Low")
		{
			SettingMenuButtons.SetQuality("QualityLow");
		}

		try
		{
			if (Prefs.Shadows == "On")
			{
				sky.Components.LightSource.shadows = LightShadows.Hard;
			}
			else if (Prefs.Shadows == "Off")
			{
				sky.Components.LightSource.shadows = LightShadows.None;
			}
		}
		catch { }

		if (Application.isEditor)
		{
			QualitySettings.antiAliasing = 8;
		}

		_setPostEffects();

		AudioListener.volume = Prefs.Audio;

		if (GameObject.Find("UI/Controls"))
		{
			GameObject.Find("UI/Controls").GetComponent<RCC_MobileButtons>().sensitivity = Prefs.Sensitivity;
		}
	}

	/// <summary>
	/// When on, adds a PostProcessingBehaviour to this object and loads the "PostProfile" profile.
	/// Night disables bloom with exposure 1.5, and day enables it with exposure 0. When off, the
	/// behaviour is removed from the main camera.
	/// </summary>
	public void _setPostEffects()
	{
		isPostEffectsOn = Prefs.PostEffects;

		if (isPostEffectsOn)
		{
			behaviour = gameObject.AddComponent<PostProcessingBehaviour>();
			behaviour.profile = (PostProcessingProfile)Resources.Load("PostProfile");

			cgm = behaviour.profile.colorGrading.settings;

			if (sky.IsNight)
			{
				behaviour.profile.bloom.enabled = false;
				exposure = 1.5f;
			}
			else
			{
				behaviour.profile.bloom.enabled = true;
				exposure = 0;
			}

			cgm.basic.postExposure = exposure;
			behaviour.profile.colorGrading.settings = cgm;
		}
		else
		{
			Destroy(Camera.main.GetComponent<PostProcessingBehaviour>());
		}
	}

	private float exposure;
	/// <summary>
	/// Mark which end of the exposure ramp has been reached. While both are true, the ramp in
	/// _UpdateReflectionIntensity is skipped.
	/// </summary>
	private bool daySet;
	private bool nightSet;

	/// <summary>
	/// The sky's LerpValue at the previous update; exposure is recomputed only after it changes.
	/// </summary>
	private float lastLerpValue;

	private float transitionAlpha = 1;

	private GameObject Transition;

	private float camLerpSpeed = 10;

	/// <summary>
	/// Runs for the life of this component, once per second, reusing one WaitForSeconds.
	/// </summary>
	IEnumerator UpdateReflectionIntensity()
	{
		while (true)
		{
			_UpdateReflectionIntensity();
			yield return shortWait;
		}
	}

	private WaitForSeconds shortWait = new WaitForSeconds(1);

	private bool isLightEnabled = true;

	Vector3 animateTo;

	/// <summary>
	/// Reflection intensity follows the sky's LerpValue, with a floor of 0.25. The cab's emission
	/// is the fog colour plus 0.1 grey. The sun light and bloom switch only on day/night changes,
	/// tracked by isLightEnabled.
	/// </summary>
	void _UpdateReflectionIntensity()
	{
		RenderSettings.reflectionIntensity = sky.LerpValue < 0.25f ? 0.25f : sky.LerpValue;

		if (isInterior)
		{
			interior.SetColor("_EmisColor", sky.FogColor + new Color(0.1f, 0.1f, 0.1f));
			wheel.SetColor("_EmisColor", sky.FogColor + new Color(0.1f, 0.1f, 0.1f));
		}


		if (isPostEffectsOn)
		{
			if (!nightSet || !daySet)
			{
				if (lastLerpValue != sky.LerpValue)
				{
					// Works out to 1.5 - 1.5 * LerpValue. A LerpValue of 0.4 gives 0.9, 1 gives 0
					// and marks day, and 0 gives 1.5 and marks night.
					exposure = 1.5f - ((sky.LerpValue * 0.5f) + sky.LerpValue);

					if (exposure >= 1.5f)
					{
						exposure = 1.5f;
						nightSet = true;
					}

					if (exposure <= 0.01f)
					{
						exposure = 0;
						daySet = true;
					}

					cgm.basic.postExposure = exposure;
					behaviour.profile.colorGrading.settings = cgm;
				}
			}
		}
		lastLerpValue = sky.LerpValue;

		if (sky.IsNight)
		{
			if (isLightEnabled)
			{
				sky.Components.LightSource.enabled = false;
				isLightEnabled = false;

				if (isPostEffectsOn)
				{
					behaviour.profile.bloom.enabled = false;
				}

				// Clearing the opposite flag on each phase change lets the exposure ramp run again
				// toward the new end.
				daySet = false;
			}
		}
		else
		{
			if (!isLightEnabled)
			{
				sky.Components.LightSource.enabled = true;
				isLightEnabled = true;

				if (isPostEffectsOn)
				{
					behaviour.profile.bloom.enabled = true;
				}
				nightSet = false;
			}
		}
	}

	void OnApplicationQuit()
	{
		SaveGame();
	}

	/// <summary>
	/// Unity calls this on pause changes, so progress is saved both when the app is sent to the
	/// background and when it resumes.
	/// </summary>
	void OnApplicationPause()
	{
		SaveGame();
	}

	/// <summary>
	/// Route progress is written in the format that CalculateNavigationLength parses. For example,
	/// two entries give "RoadA:True:350|Junction:False:120|", with True and False as bool.TryParse
	/// accepts them. Fuel is read back from the dashboard image that Awake filled.
	/// </summary>
	public void SaveGame()
	{
		Prefs.Time = sky.Cycle.Ticks;

		Prefs.LastPosition = truck.transform.position;
		Prefs.LastRotation = truck.transform.rotation;

		if (Prefs.IsTrailerContacted)
		{
			Prefs.LastTrailerRotation = trailerTransform.rotation;
		}

		string navpercStr = string.Empty;
		foreach (NavPercentage np in navperc)
		{
			navpercStr += np.Name + ":" + np.Completed + ":" + np.Lenght + "|";
		}

		Prefs.NavPercentage = navpercStr;
		Prefs.Fuel = GameObject.Find("UI/DashBoard/Fuel/Radial").GetComponent<Image>().fillAmount;
	}
}
