/*
 * Holds string constants grouped by prefix; as const fields, their values are compiled into each
 * place that uses them.
 */
using UnityEngine;

public class CarwashGlobals
{
    public const string CARWASH_HANDLER = "carwapi";
    public const string CARWASH_GET_PLAYER_INFO = "carwashgpi";

    public const string KTS_DATA_RECIPE_ID = "did";
    public const string KTS_DATA_RATING = "dr";
    public const string KTS_DATA_TIME = "dt";

    public const string KTS_DATA_LEFT_PATH_LENGTH = "dlpl";
    public const string KTS_DATA_RIGHT_PATH_LENGTH = "drpl";
    public const string KTS_DATA_TIME_CROSSING = "dct";
}
