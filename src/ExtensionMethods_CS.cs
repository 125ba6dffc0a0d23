using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SpriteGlow;
using System;
using System.Globalization;
using Random = System.Random;

/// <summary>
/// Classe con metodi di estensione dei principali tipi necessari agli script.
/// </summary>
public static class ExtensionMethods_CS
{
    /// <summary>
    /// Week numbering follows the en-US calendar, whatever the device culture.
    /// </summary>
    public static Calendar calendar = new CultureInfo("en-US").Calendar;

    /// <summary>
    /// Mette attivo il canvasGroup
    /// </summary>
    /// <param name="canvas"></param>
    public static void ActivateCanvas(this CanvasGroup canvas)
    {
        canvas.alpha = 1;
        canvas.blocksRaycasts = true;
        canvas.interactable = true;
    }

    /// <summary>
    /// Disattiva il canvas group
    /// </summary>
    /// <param name="canvas">canvas group</param>
    public static void DeactivateCanvas(this CanvasGroup canvas)
    {
        canvas.alpha = 0;
        canvas.blocksRaycasts = false;
        canvas.interactable = false;
    }

	/// <summary>
    /// Algoritmo di shuffle dell'array utilizzato ad esempio per gestire la lista dei livelli a random quando si attiva la modalità endless
    /// </summary>
    /// <param name="rng">riferimento al Random</param>
    /// <param name="array">array da shufflare</param>
    /// <typeparam name="T">tipo generico</typeparam>
	public static void Shuffle<T>(this Random rng, T[] array)
	{
		int n = array.Length;
		while (n > 1)
		{
			// Fisher-Yates: swaps the last unshuffled slot with a random index in [0, n), then
			// shrinks n.
			int k = rng.Next(n--);
			T temp = array[n];
			array[n] = array[k];
			array[k] = temp;
		}
	}

    /// <summary>
    /// Metodo di estensione di un DateTime per ottenere MyDayOfWeek    
    /// </summary>
    /// <param name="d">dateTime</param>
    /// <returns></returns>
    public static int MyDayofWeek(this DateTime d)
    {
        // Monday is 0 and Sunday 6; e.g. Wednesday gives 2.
        return d.DayOfWeek == 0 ? 6 : ((int)d.DayOfWeek) - 1;
    }

    /// <summary>
    /// Metodo di estensione di un DateTime per ottenere WeekOfYear    
    /// </summary>
    /// <param name="t">dateTime</param>
    /// <returns></returns>
    public static int GetWeekOfYear(this DateTime t)
    {
        // Week 1 starts on 1 January and weeks begin on Monday.
        return calendar.GetWeekOfYear(t, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
    }

    /// <summary>
    /// Metodo di estensione di un float che ritorna come stringa il valore moltiplicato per 100 e troncato.
    /// es lo 0.5 torna "50", il -0.5 torna "-50"
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static string ToIntFloor(this float v)
    {
		// Truncates toward zero; e.g. 0.129 gives "12" and -0.129 gives "-12".
		v *= 100;
		return Math.Truncate(v).ToString();
    }

    /// <summary>
    /// Metodo di estensione di un UI.Image che aggiunge effetti di glow. cambiando quindi il materiale
    /// </summary>
    /// <param name="img">immagine</param>
    /// <param name="materialAsset">materiale che imposta tutti i parametri del GlowEffect</param>
    /// <returns></returns>
    public static SpriteImageGlow AddGlow(this Image img, GlowMaterialScriplatble_CS materialAsset)
    {
        SpriteImageGlow glow = img.gameObject.AddComponent<SpriteImageGlow>();
        // Added switched off; the caller turns it on when the glow is needed.
        glow.enabled = false;
        // A new material per image, so changing one image's glow does not affect the others.
        img.material = new Material(materialAsset.material);
        glow.GlowColor = materialAsset.glowColor;
        glow.AlphaThreshold = materialAsset.alphaThreshold;
        glow.GlowBrightness = materialAsset.glowBrightness;
        glow.OutlineWidth = materialAsset.outlineWidth;
        glow.AlphaThreshold = materialAsset.alphaThreshold;
        glow.DrawOutside = materialAsset.drawOutside;
        return glow;
    }

    /// <summary>
    /// Metodo di estensione di un GameObject che aggiunge un EventTrigger al gameobject.
    /// </summary>
    /// <param name="obj">gameObject oggetto</param>
    /// <param name="onSelect"> metodo da eseguire quando l'oggetto viene selezionato</param>
    /// <param name="onDeselect"> metodo da eseguire quando l'oggetto viene deselezionato</param>
    public static void AddEventTrigger(this GameObject obj, UnityEngine.Events.UnityAction<GameObject> onSelect, UnityEngine.Events.UnityAction<GameObject> onDeselect)
    {
        EventTrigger trigger = obj.AddComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Select;
        // Both handlers get the target object, not the event data.
        entry.callback.AddListener((data) => { onSelect.Invoke(obj); });
        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Deselect;
        entry.callback.AddListener((data) => { onDeselect.Invoke(obj); });
        trigger.triggers.Add(entry);
    }
}
