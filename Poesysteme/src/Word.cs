/*
 * Models a living word on the grid: its syllables are stored as pairs of gametes, and the stronger
 * gamete of each pair is the one shown and played. Each turn, TakeTurn charges an energy cost per
 * syllable and then acts according to the mood state. A Happy word breeds with a neighbour. A
 * Neutral word grazes or wanders. An Angry word fights a neighbour, and the winner takes one of
 * the loser's genes. Update plays the syllables in turn, moving to the next one every three
 * seconds, and Draw renders the text, a mood glyph and the current action icon. The Energy setter
 * clamps the value and marks death, and every energy change made in this class goes through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Enjmin.Core.Input;

namespace Poesysteme
{
    public class Word : DrawableGameComponent, ITakeTurn
    {
        // On ne peut pas utiliser Func à cause de Mono
        private delegate bool CellPredicate(Cell cell);

        /// <summary>
        /// Per-vowel pitch step, cycled by GetOctave in the order Base, Oct1, Oct2, then back to
        /// Base.
        /// </summary>
        private enum Octave
        {
            Base,
            Oct1,
            Oct2
        }

        /// <summary>
        /// One syllable slot with two candidate syllables; WordText and PlaySound pick between them
        /// by Strength.
        /// </summary>
        private struct Gene
        {
            public Syllable Gamet1;
            public Syllable Gamet2;

            public Gene(Syllable gamet1, Syllable gamet2)
            {
                Gamet1 = gamet1;
                Gamet2 = gamet2;
            }
        }

        private PoesystemeGame game;
        private Cell cell;
        public int energy;               //dévelopement personnel
        private List<Gene> genes = new List<Gene>();
        private WordState state = WordState.Neutral;
        private bool isDead;
        private bool isAttacking;
        private bool isLoving;
        /// <summary>
        /// Game time at birth; Update measures the sound cycle from this point, so words created at
        /// different times are out of phase.
        /// </summary>
        private TimeSpan creationTime;
        private int soundIndex = 0;
        /// <summary>
        /// Interval between syllables when playing a word: with three genes, each one sounds for
        /// three seconds and the whole word repeats every nine.
        /// </summary>
        private TimeSpan soundTime = new TimeSpan(0, 0, 3);
        /// <summary>
        /// Holds whichever action texture Draw loaded last.
        /// </summary>
        private Texture2D action;
        /// <summary>
        /// Current octave for each vowel; both constructors fill all five keys, so GetOctave can
        /// index A, E, I, O and U directly.
        /// </summary>
        private Dictionary<Voyelle, Octave> octaves = new Dictionary<Voyelle, Octave>();

        /// <summary>
        /// Offspring constructor used by MakeLove, which passes the gene array already mixed from
        /// both parents.
        /// </summary>
        private Word(PoesystemeGame game, Cell cell, Gene[] genes, TimeSpan time)
            : base(game)
        {
            this.game = game;
            this.creationTime = time;
            this.cell = cell;
            // Newborns start at half the maximum energy, using integer division: a maximum of 101
            // gives 50.
            this.energy = game.Settings.MaxEnergy / 2;

            // Each gamete is rebuilt as a new Syllable owned by this word, keeping the parent's
            // Body and Strength. The array elements are updated in place before being copied into
            // the list.
            for (int i = 0; i < genes.Length; i++)
            {
                genes[i].Gamet1 = new Syllable(this.game, this, genes[i].Gamet1.Body, genes[i].Gamet1.Strength);
                genes[i].Gamet2 = new Syllable(this.game, this, genes[i].Gamet2.Body, genes[i].Gamet2.Strength);
            }
            this.genes.AddRange(genes);
            this.DrawOrder = 100;

            this.octaves.Add(Voyelle.A, Octave.Base);
            this.octaves.Add(Voyelle.E, Octave.Base);
            this.octaves.Add(Voyelle.I, Octave.Base);
            this.octaves.Add(Voyelle.O, Octave.Base);
            this.octaves.Add(Voyelle.U, Octave.Base);

            // Plays the first gene straight away, because soundIndex is 0; this requires at least
            // one gene.
            PlaySound();
        }

        /// <summary>
        /// Constructor for a word typed by the player; the text is turned into genes by
        /// WordToSyllables.
        /// </summary>
        public Word(PoesystemeGame game, Cell cell, string word, TimeSpan time)
            : base(game)
        {
            this.game = game;
            this.creationTime = time;
            this.cell = cell;
            this.energy = game.Settings.MaxEnergy / 2;
            this.DrawOrder = 100;

            WordToSyllables(word);

            this.octaves.Add(Voyelle.A, Octave.Base);
            this.octaves.Add(Voyelle.E, Octave.Base);
            this.octaves.Add(Voyelle.I, Octave.Base);
            this.octaves.Add(Voyelle.O, Octave.Base);
            this.octaves.Add(Voyelle.U, Octave.Base);

            PlaySound();
        }

        private void WordToSyllables(string word)
        {
            string[] strings;

            // A dot lets the player split the syllables by hand, so "po.e.sie" gives three genes;
            // without one, the split is chosen at random by guessSyllables.
            if (word.Contains("."))
            {
                strings = word.Split('.');
            }
            else
            {
                strings = guessSyllables(word);
            }

            foreach (string s in strings)
            {
                // A typed word starts with identical gametes in each gene, so both alleles of
                // every slot show the same text.
                this.genes.Add(new Gene(new Syllable(game, this, s), new Syllable(game, this, s)));
            }
        }

        /// <summary>
        /// The cell parameter is the partner's cell and shadows the field. The child is placed on
        /// the first traversable cell around this word, not around the partner; if no such cell
        /// exists, nothing happens and no energy is spent.
        /// </summary>
        private void MakeLove(Cell cell, TimeSpan gameTime)
        {
            Cell[] neighbourhood = game.Grid.GetCells(this.cell.GetNeighbouringPositions());
            int emptyIndex = ContainsEmpty(neighbourhood);

            if (emptyIndex != -1)
            {
                int maxGenes = Math.Max(this.genes.Count, cell.Word.genes.Count);
                int minGenes = Math.Min(this.genes.Count, cell.Word.genes.Count);

                // Parents with 2 and 4 genes give a first count of 2 to 4, inclusive.
                int geneCount = game.Random.Next(minGenes, maxGenes + 1);

                if (game.Random.Next(2) == 0)
                {
                    geneCount += game.Random.Next(2);
                }
                else
                {
                    // Half the time the count grows by 0 or 1, and otherwise it shrinks by between
                    // 0 and minGenes − 1. With parents of 2 and 4 genes, the child therefore ends
                    // up with 1 to 5 genes.
                    geneCount -= game.Random.Next(minGenes);
                }

                Gene[] genes = new Gene[geneCount];

                for (int i = 0; i < geneCount; i++)
                {
                    // Genes are sampled with replacement, and each slot takes one gamete from each
                    // parent, chosen by a coin flip.
                    int gene1 = game.Random.Next(0, this.genes.Count);
                    int gene2 = game.Random.Next(0, cell.Word.genes.Count);

                    genes[i].Gamet1 = (game.Random.NextDouble() > 0.5 ? this.genes[gene1].Gamet1 : this.genes[gene1].Gamet2);
                    genes[i].Gamet2 = (game.Random.NextDouble() > 0.5 ? cell.Word.genes[gene2].Gamet1 : cell.Word.genes[gene2].Gamet2);

                    // On a tie Gamet1 is both elite and loser, so it is weakened and then
                    // strengthened on the same object.
                    Syllable elite = genes[i].Gamet1.Strength >= genes[i].Gamet2.Strength ? genes[i].Gamet1 : genes[i].Gamet2;
                    Syllable loser = genes[i].Gamet1.Strength < genes[i].Gamet2.Strength ? genes[i].Gamet1 : genes[i].Gamet2;

                    // The stronger gamete loses strength and the weaker one gains, which pulls the
                    // two toward each other after every mating.
                    elite.DecreaseStrength();
                    loser.IncreaseStrength();
                }

                // gameTime here is the total game time, so the child's sound cycle starts from its
                // birth.
                game.Grid.AddWord(new Word(game, neighbourhood[emptyIndex], genes, gameTime));

                // Both parents pay the cost through the Energy setter, so either one can die from
                // breeding.
                Energy -= game.Settings.LoveEnergyCost;
                cell.Word.Energy -= game.Settings.LoveEnergyCost;
            }
        }

        /// <summary>
        /// Both sides roll a random power; the roll is repeated for the defender, so the outcome
        /// changes from turn to turn.
        /// </summary>
        private void Attack(Cell cell)
        {
            int attackPower = this.GetAttackPower();
            int defensePower = cell.Word.GetAttackPower();

            // A strict comparison means ties go to the defender, so the attacker can be the one
            // who dies.
            Word winner = attackPower > defensePower ? this : cell.Word;
            Word loser = attackPower > defensePower ? cell.Word : this;

            int loserGeneIndex = game.Random.Next(0, loser.genes.Count);
            int winnerGeneIndex = game.Random.Next(0, winner.genes.Count);
            // The winner overwrites one of its own genes with a copy of a random gene of the
            // loser, so its gene count does not change.
            winner.genes[winnerGeneIndex] = loser.genes[loserGeneIndex];

            winner.Energy += game.Settings.EatEnergy;

            // The loser is only flagged dead; its energy and cell are left as they are.
            loser.isDead = true;
        }

        /// <summary>
        /// Linear scan that returns the index of the first cell matching the predicate, or -1. The
        /// callers rely on "first", so the order of the neighbourhood decides which neighbour is
        /// chosen.
        /// </summary>
        private int Contains(Cell[] cells, CellPredicate predicate)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                if (predicate(cells[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Dead words are skipped, so a corpse is never chosen as a mate.
        /// </summary>
        private int ContainsHappyOrNeutralWord(Cell[] cells)
        {
            return Contains(cells, delegate(Cell cell)
            {
                return cell.Word != null && !cell.Word.isDead && (cell.Word.State == WordState.Happy || cell.Word.State == WordState.Neutral);
            });
        }

        private int ContainsWord(Cell[] cells)
        {
            return Contains(cells, delegate(Cell cell)
            {
                return cell.Word != null && !cell.Word.isDead;
            });
        }

        private int ContainsGrass(Cell[] cells)
        {
            return Contains(cells, delegate(Cell cell)
            {
                return cell.Type == CellType.Grass;
            });
        }

        /// <summary>
        /// "Empty" here means IsTraversable; this is the test used to choose a birth cell.
        /// </summary>
        private int ContainsEmpty(Cell[] cells)
        {
            return Contains(cells, delegate(Cell cell)
            {
                return cell.IsTraversable;
            });
        }

        /// <summary>
        /// The old cell is cleared before the pointer moves, so the word is never listed on two
        /// cells at once.
        /// </summary>
        private void Walk(Cell cell)
        {
            this.cell.Word = null;
            this.cell = cell;
            this.cell.Word = this;
        }

        /// <summary>
        /// Chooses uniformly among traversable neighbours and stays put when there are none.
        /// </summary>
        private void RandomWalk(Cell[] cells)
        {
            List<Cell> walkableCell = new List<Cell>();
            foreach (Cell c in cells)
            {
                if (c.IsTraversable)
                {
                    walkableCell.Add(c);
                }
            }

            if (walkableCell.Count == 0)
            {
                return;
            }

            Walk(walkableCell[game.Random.Next(0, walkableCell.Count)]);
        }

        private void Eat()
        {
            cell.Eat();
            // The energy gain is clamped at MaxEnergy by the setter.
            Energy += game.Settings.GrassEnergy;
        }

        /// <summary>
        /// Sums one roll in [0, energy − 1] per gene: three genes at energy 10 give a power from 0
        /// to 27. At energy 0 every roll is 0.
        /// </summary>
        internal int GetAttackPower()
        {
            int power = 0;
            for (int i = 0; i < genes.Count; i++)
            {
                power += game.Random.Next(0, energy);
            }
            return power;
        }

        private void PlaySound()
        {
            Gene gene = genes[this.soundIndex];
            // On a strength tie Gamet1 is the one played.
            Syllable syllable = gene.Gamet1.Strength >= gene.Gamet2.Strength ? gene.Gamet1 : gene.Gamet2;

            syllable.PlaySound();
        }

        /// <summary>
        /// Returns the vowel's current octave as a lowercase name ("base", "oct1" or "oct2") and
        /// then advances it, so repeated calls for the same vowel cycle through all three.
        /// </summary>
        public string GetOctave(Voyelle voyelle)
        {
            Octave octave = octaves[voyelle];

            switch (octave)
            {
                case Octave.Base:
                    octaves[voyelle] = Octave.Oct1;
                    break;
                case Octave.Oct1:
                    octaves[voyelle] = Octave.Oct2;
                    break;
                case Octave.Oct2:
                    octaves[voyelle] = Octave.Base;
                    break;
            }

            return octave.ToString().ToLower();
        }

        public override void Update(GameTime gameTime)
        {
            // A word created at 10 s has its index checked at 17 s: with three genes, (7 / 3)
            // truncates to 2, and 2 % 3 is 2. A sound plays only when the index changes, so a
            // one-gene word never replays after the constructor.
            int newIndex = (int)((gameTime.TotalGameTime.TotalSeconds - creationTime.TotalSeconds) / soundTime.TotalSeconds) % this.genes.Count;
            if (newIndex != soundIndex)
            {
                soundIndex = newIndex;
                PlaySound();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Point moodPosition = new Point(cell.Position.X - 8, cell.Position.Y + 64);
            String mood = String.Empty;
            Point actionPosition = new Point(this.cell.Position.X + 256 - 32, this.cell.Position.Y + 256 + 32);
            

            // The mood is a single letter drawn later in the Wingdings font; it is drawn 1.5 times
            // larger than the word text.
            switch (state)
            {
                case WordState.Happy:
                    mood = "J";
                    break;
                case WordState.Neutral:
                    mood = "K";
                    break;
                case WordState.Angry:
                    mood = "L";
                    break;
            }

            if (isAttacking)
            {
               // ContentManager caches assets it has loaded, so calling Load every frame returns
               // the same texture after the first load.
               action = game.Content.Load<Texture2D>("Content\\Actions\\Fight");
               game.Camera.DrawCell(action, actionPosition, Color.White);
            }

            if (isLoving)
            {
               action = game.Content.Load<Texture2D>("Content\\Actions\\Love");
                game.Camera.DrawCell(action, actionPosition, Color.White);
            }
            
            // The text comes from WordText, so changes to gamete strength or gene swaps show up
            // straight away.
            game.Camera.DrawWord(game.WordsFont, cell.Position, WordText, game.Camera.Scale);
            game.Camera.DrawWord(game.WingdingsFont, moodPosition, mood, game.Camera.Scale * 1.5f);
        }

        /// <summary>
        /// Called once per simulation step. Cost example: three syllables at a cost of 2 drain 6
        /// energy before any action.
        /// </summary>
        public void TakeTurn(GameTime gameTime)
        {
	        // On recupere les cases dans son voisinage
            Cell[] neighbourhood = game.Grid.GetCells(cell.GetNeighbouringPositions());

            // on retire les points d'energie vitale lie a son metabolisme par syllabe
            Energy -= game.Settings.SyllableTurnCost * genes.Count;

            // S'il est mort, il ne fait rien
            if (isDead)
            {
                // The metabolism cost above is still charged to a dead word, so its energy settles
                // at 0.
                return;
            }

            // The action flags only describe the current turn, so they are cleared before a new
            // action is chosen.
            isLoving = false;
            isAttacking = false;

            // A turn that changes state does nothing else; the new behaviour starts on the next
            // turn.
            switch (state)
            {
                case WordState.Happy:
                    if (energy <= game.Settings.HappyToNeutralEnergy)
                    {
                        state = WordState.Neutral;
          	           
                    }
                    else
                    {
      	                // The search runs twice with the same input, so both calls return the same
      	                // index.
      	                if (ContainsHappyOrNeutralWord(neighbourhood) != -1)
                        {
                            isLoving = true;
                        	MakeLove(neighbourhood[ContainsHappyOrNeutralWord(neighbourhood)], gameTime.TotalGameTime);
           
                        }
                        else
                        {
                            RandomWalk(neighbourhood);
                        }                    
                    }
                    break;

                case WordState.Neutral:
                    // The Happy threshold is checked before the Angry one, so if the thresholds
                    // overlap, Happy wins.
                    if (energy >= game.Settings.NeutralToHappyEnergy)
                    {
                        state = WordState.Happy;
                    }
                    else
                    {
                        if (energy <= game.Settings.NeutralToAngryEnergy)
                        {
                            state = WordState.Angry;
                        }
                        else
                        {
                            if (cell.Type == CellType.Grass)
                            {
                                Eat();
                            }
                            else
                            {
                                // The word moves onto grass only when the first grass neighbour is
                                // unoccupied; otherwise it wanders at random, even if some other
                                // grass cell is free.
                                if (ContainsGrass(neighbourhood) != -1 && neighbourhood[ContainsGrass(neighbourhood)].Word == null)
                                {
                                    Walk(neighbourhood[ContainsGrass(neighbourhood)]);
                                }
                                else
                                {
                                    RandomWalk(neighbourhood);
                                }
                            }
                        }
                    }
                    break;

                case WordState.Angry:
                    if (energy >= game.Settings.AngryToNeutralEnergy)
                    {
                        state = WordState.Neutral;
                    }
                    else
                    {
                        // Angry words attack any living neighbour, whatever its mood.
                        if (ContainsWord(neighbourhood) != -1)
                        {
                            isAttacking = true;
                            Attack(neighbourhood[ContainsWord(neighbourhood)]);
                        }
                        else
                        {
                            if (cell.Type == CellType.Grass)
                            {
                                Eat();
                            }
                            else
                            {
                                if (ContainsGrass(neighbourhood) != -1 && neighbourhood[ContainsGrass(neighbourhood)].Word == null)
                                {
                                    Walk(neighbourhood[ContainsGrass(neighbourhood)]);
                                }
                                else
                                {
                                    RandomWalk(neighbourhood);
                                }
                            }
                        }
                    }
                    break;
            }
	    }

        //cette fonction detecte les voyelles présentes dans le mot entré par l'utilisateur.
        //on detecte aussi le 'y' comme une voyelle ('y' etant un phoeme mal reconnu actuellement)
        public List<int> vowelDetector(String input)
        {
            // Returns the positions of lowercase a, e, i, o, u and y; uppercase letters are not
            // matched. For example, "poesie" gives 1, 2, 4 and 5.
            List<int> index = new List<int>();

            List<char> vowel = new List<char>();
            vowel.Add('a');
            vowel.Add('e');
            vowel.Add('i');
            vowel.Add('o');
            vowel.Add('u');
            vowel.Add('y');
            
            for (int i = 0; i < input.Length; i++)
            {
                if (vowel.Contains(input[i]))
	            { 
	               index.Add(i);
	            }
            }
            return index;
        }


        private string[] guessSyllables(String input)
        {
            //Détecteur de voyelles
            List<int> vowelIndices = vowelDetector(input);
            LinkedList<string> syllabes = new LinkedList<string>();
            
            // A word with zero or one vowel is always a single syllable.
            if (vowelIndices.Count > 1)
            {
               
                LinkedList<SyllableSeed> syllableSeeds = new LinkedList<SyllableSeed>();

                foreach (int n in vowelIndices)
                {
                    // Each vowel becomes a syllable nucleus with a 90% chance, so the number of
                    // syllables varies from one call to the next.
                    if (game.Random.Next(10) < 9)
                    {
                        syllableSeeds.AddLast(new SyllableSeed(n));
                    }
                }

                // If every vowel was dropped, the whole input is used as a single syllable.
                if (syllableSeeds.Count == 0)
                {
                    syllabes.AddLast(input);
                    return syllabes.ToArray();
                }

                //utilisation d'un linkedList pour la flexibilité.

                syllableSeeds.First.Value.left = 0;


                // Each boundary is placed midway between two adjacent nuclei. ElementAt walks the
                // linked list from the start on each call.
                for (int k = 0; k < syllableSeeds.Count - 1; k++)
                {	
                    
                    double mid = (syllableSeeds.ElementAt(k).right + syllableSeeds.ElementAt(k+1).left) / 2;
                    syllableSeeds.ElementAt(k).right = (int)Math.Floor(mid);
                    syllableSeeds.ElementAt(k + 1).left = (int)Math.Ceiling(mid);

                    // When the two bounds meet, one of them moves by one at random, so
                    // neighbouring syllables don't share a character.
                    if (syllableSeeds.ElementAt(k).right == syllableSeeds.ElementAt(k+1).left)
                    {
                        if (game.Random.Next(2) < 1)
                        {
                         syllableSeeds.ElementAt(k + 1).left++;
                        }
                        else
                        {
                        syllableSeeds.ElementAt(k).right--;
                        }
                    }
                }
                // The last syllable always extends to the end of the word, just as the first one
                // starts at 0.
                syllableSeeds.Last.Value.right = (input.Length - 1);

                //génération des string syllabes

                foreach (SyllableSeed l in syllableSeeds)
                {
                    // The right bound is inclusive, hence the + 1 in the length.
                    syllabes.AddLast(input.Substring(l.left, l.right + 1 - l.left));
                }
            }
            else
            {
                syllabes.AddLast(input);
            }
            return syllabes.ToArray();
        }
        
        public int Energy
        {
            get { return energy; }
            private set
            {
                // Only negative values kill: landing exactly on 0 leaves the word alive.
                if (value < 0)
                {
                    energy = 0;
                    isDead = true;
                }
                else if (value > game.Settings.MaxEnergy)
                {
                    energy = game.Settings.MaxEnergy;
                }
                else
                {
                    energy = value;
                }
            }
        }
        public WordState State
        {
            get { return state; }
            // The state can be set from outside this class; TakeTurn then acts from that state on
            // the next turn.
            set { state = value; }
        }
        public Cell Cell
        {
            get { return cell; }
        }
        public bool IsDead
        {
            get { return isDead; }
        }
        public bool IsAttacking { get { return isAttacking; } }
        public bool IsLoving { get { return isLoving; } }

        public string WordText
        {
            get
            {
                String text = string.Empty;
                foreach (Gene gene in genes)
                {
                    // On a strength tie Gamet2's body is the one shown.
                    text += gene.Gamet1.Strength > gene.Gamet2.Strength ? gene.Gamet1.Body : gene.Gamet2.Body;
                }
                return text;
            }
        }

        public int GeneCount
        {
            get { return genes.Count; }
        }
    }
}        
