namespace MEXE02CommonLib.OBS
{
    // Named in using directives; it holds no types.
}
