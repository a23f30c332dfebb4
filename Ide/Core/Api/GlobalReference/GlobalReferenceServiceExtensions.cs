/*
 * Lets callers pass a runtime Type to the service's generic GetObjects that takes one bool, by
 * closing that method through reflection; a null or non-array result becomes an empty array.
 */
namespace Core.Api.GlobalReference
{
    public static class GlobalReferenceServiceExtensions
    {
        public static object[] GetObjects(this IGlobalReferenceService extendedObject, System.Type type, bool includeSubItems)
        {
            var method = typeof(IGlobalReferenceService).GetMethod(nameof(IGlobalReferenceService.GetObjects), new System.Type[] { typeof(bool) });
            var genericMethod = method.MakeGenericMethod(type);
            return genericMethod.Invoke(extendedObject, new object[] { includeSubItems }) as object[] ?? new object[0];
        }
    }
}
