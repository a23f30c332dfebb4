
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    /// <summary>
    /// プロジェクトのビルド済みアセンブリが動作するために必要な環境を表す<see cref="HardwareEnvironmentRequirements"/>と<see cref="SoftwareEnvironmentRequirements"/>の2つのクラスのコンテナ。
    /// </summary>
    internal sealed class ProjectEnvironmentRequirements
    {
        /// <summary>
        /// アーキテクチャ、最小メモリー、最低解像度・回転の有無を<see cref="HardwareEnvironmentRequirements"/>に格納して返す。
        /// </summary>
        public HardwareEnvironmentRequirements HardwardEnv { get; set; } = new HardwareEnvironmentRequirements();

        /// <summary>
        /// OS、ランタイム、表示メッセージ情報を<see cref="SoftwareEnvironmentRequirements"/>に格納して返す。
        /// </summary>
        public SoftwareEnvironmentRequirements SoftwardEnv { get; set; } = new SoftwareEnvironmentRequirements();
    }
}
