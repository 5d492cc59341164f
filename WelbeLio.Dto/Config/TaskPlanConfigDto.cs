/*
 * Path planning tuning values with numeric defaults and no validation attributes.
 */
namespace WelbeLio.Dto.Config
{
    public class TaskPlanConfigDto
    {
        public int StartToLerance { get; set; } = 500;

        public double DistanceOffSet { get; set; } = 4000;

        public double MaxAngleDrop { get; set; } = 100;

        public double MinAngleDrop { get; set; } = 30;

        /// <summary>
        /// Nothing checks the max and min pairs against each other, so a minimum larger than its
        /// maximum is accepted.
        /// </summary>
        public double MaxBackSpeed { get; set; } = 30;

        public double MinBackSpeed { get; set; } = 3;
    }
}
