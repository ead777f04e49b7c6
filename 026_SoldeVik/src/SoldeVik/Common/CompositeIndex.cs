namespace SoldeVik.Common {
    using System;
    using System.Collections;

    /// <summary>
    /// Composite index that can be used as a Dictionary key to provide a faster lookup of the items on composite keys and values.      
    /// </summary>
    /// <remarks>Use this class sparingly as it is not thread safe!</remarks>
    public class CompositeIndex<TValue> : IEnumerable, IEquatable<CompositeIndex<TValue>> 
              
        
        {
        #region | Fields | 

            private int hashCode = 0;
            private readonly TValue[] values = null;

        #endregion | Fields |

        #region | Constructors | 

        /// <summary>     
        /// Initializes an instance of the <see cref="CompositeIndex&lt;TValue&gt;" /> class. 
        /// </summary>
        /// <param name="count">The count.</param>
        /// <exception cref="ArgumentOutOfRangeException">The count cannot be negative.</exception>
        public CompositeIndex(int count)
        {
            if ((count < 0))
            {

            }
            else
            {
                this.values = new TValue[count];

                return;
            }

            throw new ArgumentOutOfRangeException(IxdaVan.StringLookup.Decrypt("", 62784));
        }

        #endregion | Constructors |

        #region | Properties | 
            
            /// <summary>
            /// Gets or sets the value at a specified index.
            /// </summary>
            /// <param name="index">The index.</param>
            /// <returns>TValue.</returns>
            /// <exception cref="IndexOutOfRangeException">The <i>index</i> cannot be negative, or greater-than or equal to the index count of the source array.</exception>
            public TValue this[int index]
            {
                get { return (this.values[index]); }
                set { this.values[index] = value; }
            }

        #endregion | Properties |

        #region | Methods | 

            public void UpdateHashCode()
            {
                hashCode = values.Length.GetHashCode();
                bool isOddIndex = false;

                for (int i = 0; i < this.values.Length; i++)
                {
                    var value = values[i];

                    if (value != null)
                    {
                        if (isOddIndex)
                        {
                            hashCode = hashCode ^ ~value.GetHashCode();
                        }
                        else
                        {
                            hashCode ^= hashCode ^ value.GetHashCode();
                        }
                    }

                    isOddIndex = !isOddIndex;
                }                
            }           
        

            #region | Interface Method from IEnumerable | 

            IEnumerator IEnumerable.GetEnumerator()
            {
                return (this.values.GetEnumerator());
            }

            #endregion | Interface Methods from IEnumerable |

            #region | Methods from Object | 

                #region | Equals | 

                    public override bool Equals(object obj)
                    {
                        return (this.Equals(obj as CompositeIndex<TValue>));
                    }

                #endregion | Equals |
        

                #region | GetHashCode | 

                    public override int GetHashCode()
                    {
                        return (this.hashCode);
                    }

                #endregion | GetHashCode |

            #endregion | Methods from Object |

            #region | Methods from IEquatable | 

                /// <summary>
                /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
                /// </summary>
                /// <param name="other">The <see cref="System.Object" /> to compare with this instance.</param>
                /// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
                public bool Equals(CompositeIndex<TValue> other)
                {
                    if (other != null)
                    {
                        
                    }
                    else
                    {                       
                        return (false);
                    }

                    if ((Object)this == (Object)other)
                    {      
                        return (true);
                    }                    

                    if (this.values.Length != other.values.Length)
                    {                        
                        return (false);
                    }

                    for (int index = 0; index < this.values.Length; index++)
                    {
                        var leftValue = values[index];
                        var rightValue = other.values[index];

                        if (!Object.Equals(leftValue, rightValue))
                        {
                            return (false);
                        }
                    }
                    
                    return (true);
                }

                #endregion | Methods from Equals |
            
        #endregion | Methods | 
    }
}
