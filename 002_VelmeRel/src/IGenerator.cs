/// <summary>
/// What GameManager drives in each of its Rocks: an initial layout, then generating, stopping and
/// starting over.
/// </summary>
public interface IGenerator {
    void GenerateInitial(bool isMove);
    void StartGenerate();
    void StopGenerate();
    void RestartGenerate();
}
