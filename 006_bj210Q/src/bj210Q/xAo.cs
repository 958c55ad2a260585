using System;

namespace bj210Q {
    class xAo : JiraQueryEvaluator { }
}
