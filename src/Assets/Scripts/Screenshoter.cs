using UnityEngine;

public class Screenshoter : MonoBehaviour
{

    /** доступный форматы для снимка*/
    public enum FormatImage
    {
        jpeg,
        png,
        bmp
    }

    /** формат изопражения*/
    [Header("Расширение файла")]
    public FormatImage Format;

    /** куда сохранить*/
    [Header("Путь куда сохранить")]
    public string Path = "Assets/";

    /** как назвать файл*/
    [Header("Название файла")]
    public string NameScreenshotFile = "Screenshot";

    /** качесвто файла чем больше тем дольше он будет грузиться*/
    [Header("Качество (Чем больше качество тем больше ждать пока сделается скриншот)")]
    [Range(1, 10)]
    public int Quality = 5;

    /**
     * Method which make screen by Unity Method CaptureScreenshot
     */
    [ContextMenu("Screenshot")]
	public void Screenshot()
	{
        // The second argument is Unity's superSize factor: Quality 5 on a 1920×1080 screen gives a
        // 9600×5400 image. The extension is the enum name, e.g. "Assets/Screenshot.png".
        Application.CaptureScreenshot(Path+NameScreenshotFile+"."+Format.ToString(), Quality);
	}
}
