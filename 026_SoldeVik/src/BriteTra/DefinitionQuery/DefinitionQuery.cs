/*
 * Holds a named definition query expression with its tags and renders it as one tab-separated
 * record.
 */
using System.Collections.Generic;
using System.Linq;

namespace BriteTra.DefinitionQuery
{
    public sealed class DefinitionQuery
    {
        public DefinitionQuery(string name, string expression, IEnumerable<string> tags)
        {
            this.Name = name;
            this.Expression = expression;
            // Null tags become an empty sequence, and any others are copied into a list.
            this.Tags = tags?.ToList() ?? Enumerable.Empty<string>();
        }

        public string Name { get; set; }

        public string Expression { get; set; }

        public IEnumerable<string> Tags { get; set; }

        public override string ToString()
        {
            // For name A, expression X=1 and tags t1 and t2 this returns A\tX=1\tt1;t2\r.
            return this.Name + "\t" + this.Expression + "\t" + string.Join(";", this.Tags ?? Enumerable.Empty<string>()) + "\r";
        }
    }
}
