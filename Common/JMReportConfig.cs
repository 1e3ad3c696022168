namespace Common
{
    public class JMReportConfig
    {
        public enum JmReportParam
        {
            AVERAGE_IR,
            CAP,
            CURR_LIMIT_VALUE,
            CVN_CHL_ID,
            CYCLE_ID,
            END_CURR,
            END_VOLT,
            START_VOLT,
            STEP_ID,
            STEP_TIME,
            STEP_TYPE,
            VOLT_LIMIT_VALUE
        }
    }
}
