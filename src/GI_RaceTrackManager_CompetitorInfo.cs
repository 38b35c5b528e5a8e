/// <summary>
/// Methods an implementing competitor provides: positions, lap, distances, lap times, driver name,
/// game manager ID, race line.
/// </summary>
public interface GI_RaceTrackManager_CompetitorInfo
{
    int GetPosition();
    int GetFinalPosition();

    int GetLap();
    float GetTotalDistance();
    float GetLapDistance();

    float GetBestLapTime();
    float GetCurrentLapTime();

    string GetDriverName();
    int GetGameManagerID();

    int GetRaceLine();
}
