/*
 * Base for sanity checks: a subclass supplies Name and Check and builds its result through these
 * helpers, which stamp each result with the check's Name. Ok accepts an empty message, while the
 * Warning, Recommendation and Error results reject one at construction.
 */
namespace Jaltelix.Sanity
{
    public abstract class AbstractSanityCheck : ISanityCheck
    {
        protected SanityCheckResult Ok(string message = "")
        {
            return new OkSanityCheckResult(this.Name, message);
        }
        protected SanityCheckResult Warning(string message)
        {
            return new WarningSanityCheckResult(this.Name, message);
        }
        protected SanityCheckResult Recommendation(string message)
        {
            return new RecommendationSanityCheckResult(this.Name, message);
        }
        protected SanityCheckResult Error(string message)
        {
            return new ErrorSanityCheckResult(this.Name, message);
        }

        /// <summary>
        /// Name of the sanity check
        /// </summary>
        public abstract string Name { get; }

        public abstract SanityCheckResult Check();
    }
}
