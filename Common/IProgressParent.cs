/// <summary>A window or loader that shows progress (BTSData): value (int percent) and the bar it belongs to.</summary>
public interface IProgressParent
{
    void UpdateProgress(object progress, object progressBar);
}
