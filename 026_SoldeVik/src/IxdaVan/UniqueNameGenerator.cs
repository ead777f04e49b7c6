/*
 * Makes names unique by appending the smallest free number, starting at 1: resolving "road" three
 * times yields "road", "road1" and "road2". Every returned name is remembered, suffixed ones
 * included.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaVan {
    internal class UniqueNameGenerator : IStringResolver {

        private HashSet<string> usedNames = new HashSet<string>();

        public string Resolve(string a) {
            if (this.usedNames.Contains(a)) {
                int num = 1;
                string text = a + num.ToString();
                while (this.usedNames.Contains(text)) {
                    num++;
                    text = a + num.ToString();
                }
                a = text;
            }
            this.usedNames.Add(a);
            return a;
        }
    }
}
