using ABB.Robotics.RobotStudio.Environment;

namespace ValleTia.OnlineManagement.OnlineMonitor
{
    /// <summary>
    /// Command registered beside the Online Monitor and disabled at the Minimal feature level.
    /// The hand configuration it stands for is not part of this module, so executing it does
    /// nothing here.
    /// </summary>
    public class CollisionAvoidanceHandCfg : CommandHandlerBase
    {
        public override void OnExecute(string id)
        {
        }
    }
}
