/*
 * A platform's cloud storage as CloudBridge drives it.
 */
public interface ICloudCore
{
    bool ShouldAcceptCloudOperation();
    bool IsCloudServiceAvailable();
    bool IsLoaded();
    void ProcessInitializationResponse(bool success);
    void InitializeBridge();
    void SaveToCloud(CloudOperation op);
    void LoadFromCloud(CloudOperation op);
    void DeleteFromCloud(CloudOperation op);
}
