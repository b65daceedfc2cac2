namespace SmartXMLEditor
{
    // Named in using directives; it holds no types.
}
