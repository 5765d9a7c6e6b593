/*
 * Scales every UI canvas to the screen height and offers static helpers that show or hide camera
 * culling layers. Awake registers the instance and derives a pixels-per-unit value relative to a
 * 1920-pixel design height, then writes it into each assigned canvas's CanvasScaler. The culling
 * helpers act on Camera.main's culling mask, with overloads taking either a raw bit mask or a
 * CanvasCullLayer whose name is looked up as a Unity layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour {			// Singleton

	public enum CanvasSortingLayer {
		Battle,
		Pause,
		Revive,
		GameOver,
		Beasts,
		InfoHeader,
		Title,
		Settings,
		PlayGame,
		BeastStats,
		Mutations,
		MutationDetails,
		MutationEquip,
		Loading,
		Shop,
		CrateDetails,
		LoadingPopupHigh,
		Confirm,
		Disabler,
		OpenCrate,
		Notifications
	}

	/// <summary>
	/// The enum names are passed to LayerMask.NameToLayer, so each must match a layer name in the
	/// project settings.
	/// </summary>
	public enum CanvasCullLayer {
		CanvasPause,
		CanvasSettings,
		CanvasBeasts,
		CanvasMutations,
		CanvasCrateDetails,
		CanvasShop,
		CanvasOpenCrate
	}

	public const float Target_Screen_Height = 1920f;
    public const float Target_Screen_Width = 1200f;
    public const float Pixels_Per_Unity_Unit = 100f;
	
	public GameObject canvasBattle;
	public GameObject canvasPause;
	public GameObject canvasRevive;
	public GameObject canvasGameOver;
	public GameObject canvasBeasts;
	public GameObject canvasInfoHeader;
	public GameObject canvasTitle;
	public GameObject canvasSettings;
	public GameObject canvasPlayGame;
	public GameObject canvasBeastStats;
	public GameObject canvasMutations;
	public GameObject canvasMutationDetails;
	public GameObject canvasMutationEquip;
	public GameObject canvasLoading;
	public GameObject canvasShop;
	public GameObject canvasCrateDetails;
	public GameObject canvasLoaderPopupHigh;
	public GameObject canvasConfirm;
	public GameObject canvasDisabler;
	public GameObject canvasOpenCrate;
	public GameObject canvasNotifications;
	
	private float _ppu; // Pixels Per Unit
	public float ppu {
		get {
			return _ppu;
		}
	}
	
	/// <summary>
	/// Ratio of the current pixels-per-unit to the design value of 100, which equals Screen.height
	/// / 1920.
	/// </summary>
	public float ppuScale {
		get {
			return _ppu / Pixels_Per_Unity_Unit;
		}
	}
	
	#region instance
    private static CanvasManager _instance;

    public static CanvasManager instance {
        get {
            return _instance;
        }
    }
    #endregion
	
	/// <summary>
	/// Example: a screen 1080 pixels high gives a scale of 1080/1920 = 0.5625 and a ppu of 56.25.
	/// Every canvas field must be assigned and carry a CanvasScaler, or the matching call below
	/// throws.
	/// </summary>
	void Awake () {
        _instance = this;
		
		float scale = Screen.height / Target_Screen_Height;
		_ppu = scale * Pixels_Per_Unity_Unit;
		
		UpdateCanvasPPU(canvasBattle, _ppu);
		UpdateCanvasPPU(canvasPause, _ppu);
		UpdateCanvasPPU(canvasRevive, _ppu);
		UpdateCanvasPPU(canvasGameOver, _ppu);
		UpdateCanvasPPU(canvasBeasts, _ppu);
		UpdateCanvasPPU(canvasInfoHeader, _ppu);
		UpdateCanvasPPU(canvasTitle, _ppu);
		UpdateCanvasPPU(canvasSettings, _ppu);
		UpdateCanvasPPU(canvasPlayGame, _ppu);
		UpdateCanvasPPU(canvasBeastStats, _ppu);
		UpdateCanvasPPU(canvasMutations, _ppu);
		UpdateCanvasPPU(canvasMutationDetails, _ppu);
		UpdateCanvasPPU(canvasMutationEquip, _ppu);
		UpdateCanvasPPU(canvasLoading, _ppu);
		UpdateCanvasPPU(canvasShop, _ppu);
		UpdateCanvasPPU(canvasCrateDetails, _ppu);
		UpdateCanvasPPU(canvasLoaderPopupHigh, _ppu);
		UpdateCanvasPPU(canvasConfirm, _ppu);
		UpdateCanvasPPU(canvasDisabler, _ppu);
		UpdateCanvasPPU(canvasOpenCrate, _ppu);
		UpdateCanvasPPU(canvasNotifications, _ppu);
	}
	
	private void UpdateCanvasPPU(GameObject canvas, float pixelsPerUnit) {
		canvas.GetComponent<CanvasScaler>().referencePixelsPerUnit = pixelsPerUnit;
	}
	
	/// <summary>
	/// Show ORs the mask in, Hide ANDs the mask with its complement, and Toggle XORs it; e.g.
	/// hiding 0100 from a mask of 0101 leaves 0001.
	/// </summary>
	public static void LayerCullingShow(int layerMask) {
        Camera.main.cullingMask |= layerMask;
    }

	public static void LayerCullingShow(CanvasCullLayer cullLayer) {
		// Turns the layer index into a one-bit mask, e.g. layer 8 becomes 256.
		LayerCullingShow(1 << LayerMask.NameToLayer(cullLayer.ToString()));
	}

    public static void LayerCullingHide(int layerMask) {
        Camera.main.cullingMask &= ~layerMask;
    }

	public static void LayerCullingHide(CanvasCullLayer cullLayer) {
		LayerCullingHide(1 << LayerMask.NameToLayer(cullLayer.ToString()));
	}

    public static void LayerCullingToggle(int layerMask) {
        Camera.main.cullingMask ^= layerMask;
    }

	public static void LayerCullingToggle(CanvasCullLayer cullLayer) {
		LayerCullingToggle(1 << LayerMask.NameToLayer(cullLayer.ToString()));
	}
	
	/// <summary>
	/// True when any bit of the given mask is currently rendered.
	/// </summary>
	public static bool LayerCullingIncludes(int layerMask) {
		return (Camera.main.cullingMask & layerMask) > 0;
	}
	
	public static bool LayerCullingIncludes(CanvasCullLayer cullLayer) {
		return LayerCullingIncludes(1 << LayerMask.NameToLayer(cullLayer.ToString()));
	}
	
	/// <summary>
	/// Changes the mask only when the requested state differs from what LayerCullingIncludes
	/// reports, so repeated calls with the same flag leave it unchanged, unlike the plain XOR
	/// toggle.
	/// </summary>
	public static void LayerCullingToggle(int layerMask, bool isOn) {
		bool hasLayer = LayerCullingIncludes(layerMask);
		if(isOn && !hasLayer) {
			LayerCullingShow(layerMask);
		} else if(!isOn && hasLayer) {
			LayerCullingHide(layerMask);
		}
    }
	
	public static void LayerCullingToggle(CanvasCullLayer cullLayer, bool isOn) {
		LayerCullingToggle(1 << LayerMask.NameToLayer(cullLayer.ToString()), isOn);
	}
}
