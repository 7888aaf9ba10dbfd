public static class Constants
{
    // PlayerPrefs key: count of "later" presses on the rate pop-up, 99 when done.
    public const string RATE_US_IS_DONE = "RATE_US_IS_DONE";
}
