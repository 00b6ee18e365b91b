using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.CityMerge.Components;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.UI.Views;
using BrataRen.CityMerge.WorldArea;
using Entitas;
using UnityEngine;

namespace BrataRen.CityMerge.Controllers
{
    public class WorldManager
    {
        public readonly List<Entity> Entities = new List<Entity>();

        /// <summary>
        /// Only drops the entity from the list; its grid cells stay occupied and the entity is not
        /// destroyed.
        /// </summary>
        public void RemoveEntity(Entity entity, bool destroyView)
        {
            this.Entities.Remove(entity);
            var view = entity.GetComponent<ViewComponent>();
            if (destroyView && view != null)
            {
                // Unity destroys the view at the end of the frame, not at once.
                UnityEngine.Object.Destroy(view.view);
            }
        }

        public void DestroyEntity(Entity entity)
        {
            entity.Destroy();
        }
    }

    public class PartyHouseController
    {
        public bool Abort { get; set; }
    }

    /// <summary>
    /// The land's square grid of cells; a cell holds at most one entity.
    /// </summary>
    public class GridController
    {
        private readonly int size;
        private bool[,] cells;

        public GridController(int size)
        {
            this.size = size;
            // Allocates the cells; without it every grid call fails on null.
            this.UpdateSizeAndPositionInstant();
        }

        /// <summary>
        /// Scans row by row from (0, 0) and returns the first fit, or null when none fits; a 2×2
        /// footprint on a 3-cell grid only tries origins 0 and 1.
        /// </summary>
        public CityIntVector2? FindFreeCell(CityIntVector2 dimensions)
        {
            for (var y = 0; y + dimensions.y <= this.size; y++)
            {
                for (var x = 0; x + dimensions.x <= this.size; x++)
                {
                    if (this.IsFree(x, y, dimensions))
                    {
                        return new CityIntVector2(x, y);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Does no bounds or overlap checks; the position must come from FindFreeCell for the same
        /// dimensions.
        /// </summary>
        public void Occupy(CityIntVector2 position, CityIntVector2 dimensions)
        {
            for (var y = position.y; y < position.y + dimensions.y; y++)
            {
                for (var x = position.x; x < position.x + dimensions.x; x++)
                {
                    this.cells[x, y] = true;
                }
            }
        }

        private bool IsFree(int left, int top, CityIntVector2 dimensions)
        {
            for (var y = top; y < top + dimensions.y; y++)
            {
                for (var x = left; x < left + dimensions.x; x++)
                {
                    if (this.cells[x, y])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void ClearCells()
        {
            // Frees every cell; the size stays.
            Array.Clear(this.cells, 0, this.cells.Length);
        }

        /// <summary>
        /// Lays the grid out anew at its size.
        /// </summary>
        public void UpdateSizeAndPositionInstant()
        {
            // A new array, so all occupancy is dropped.
            this.cells = new bool[this.size, this.size];
        }
    }

    public class CrateSpawnController
    {
        private readonly World world;
        private readonly GameDataContext gameDataContext;

        public CrateSpawnController(World world, GameDataContext gameDataContext)
        {
            this.world = world;
            this.gameDataContext = gameDataContext;
        }

        public bool CanSpawnBuilding(BuildingVO building)
        {
            return this.world.GridController.FindFreeCell(building.dimensions) != null;
        }

        /// <summary>
        /// Puts a crate holding the building on the first free cell of its footprint.
        /// </summary>
        public void SpawnCrate(BuildingVO building, bool isFree, string spawnId, bool wasPurchased = false, bool isRewarded = false)
        {
            // .Value throws when there is no free cell; check CanSpawnBuilding first.
            var position = this.world.GridController.FindFreeCell(building.dimensions).Value;
            // Occupied before the check below, so the check sees the new crate.
            this.world.GridController.Occupy(position, building.dimensions);
            var entity = new Entity();
            entity.AddComponent(new CrateComponent { crateId = spawnId, buildingData = building, wasPurchased = wasPurchased });
            entity.AddComponent(new GridComponent { dimensions = building.dimensions, gridPosition = position });
            this.world.WorldManager.Entities.Add(entity);
            Debug.Log($"Crate {spawnId} with {building.displayName} at ({position.x}, {position.y}) in the {this.world.Type} world");
            // True only when not even one 1×1 cell is left; larger buildings can stop fitting
            // earlier.
            this.gameDataContext.SetValue("maxCrates", this.world.GridController.FindFreeCell(new CityIntVector2(1, 1)) == null);
        }
    }

    /// <summary>
    /// The shop's free gift box: ready again a fixed time after each claim.
    /// </summary>
    public class GiftBoxReplenishController
    {
        private readonly float replenishSeconds;
        private readonly GameDataContext gameDataContext;
        /// <summary>
        /// Starts at zero, so the box is ready from the start.
        /// </summary>
        private float readyTime;
        private ShopPanelView shownView;

        public GiftBoxReplenishController(float replenishSeconds, GameDataContext gameDataContext)
        {
            this.replenishSeconds = replenishSeconds;
            this.gameDataContext = gameDataContext;
        }

        public bool ReadyForClaim => Time.time >= this.readyTime;

        public void ClaimMisteryBox()
        {
            // Claiming at 100 s with 3600 replenish seconds makes it ready at 3700 s.
            this.readyTime = Time.time + this.replenishSeconds;
            this.Update();
        }

        public void OnViewOpened(ShopPanelView view)
        {
            this.shownView = view;
            this.Update();
        }

        public void OnViewClosed()
        {
            // With no view open, Update does nothing.
            this.shownView = null;
        }

        public void Update()
        {
            if (this.shownView != null)
            {
                this.shownView.mysteryBoxButton.gameObject.SetActive(this.ReadyForClaim);
                this.shownView.mysteryBoxCountDownButton.gameObject.SetActive(!this.ReadyForClaim);
                // Rounded up and clamped: 12.2 s left shows 13, and a ready box shows 0.
                this.gameDataContext.SetValue("ui.shop.mysterybox.countdown", Math.Max(0, (int)Math.Ceiling(this.readyTime - Time.time)));
            }
        }
    }

    public class SoftCurrGenController
    {
        private readonly World world;
        private readonly GameDataContext gameDataContext;
        private readonly DataProvider dataProvider;

        public SoftCurrGenController(World world, GameDataContext gameDataContext, DataProvider dataProvider)
        {
            this.world = world;
            this.gameDataContext = gameDataContext;
            this.dataProvider = dataProvider;
        }

        public bool HasNewItemInShop { get; set; }

        /// <summary>
        /// Each generator adds its amount per period: 50 every 10 s adds 5 per second.
        /// </summary>
        public double GoldPerSecond => this.world.GetAllEntities().Select(e => e.GetComponent<SoftCurrencyGenerator>())
            .Where(g => g != null).Sum(g => g.softCurrencyGen / g.softCurrencyGenPeriod);

        public void HideShopNotification()
        {
            this.HasNewItemInShop = false;
            // Stored under the world's name, not the shared path.
            this.gameDataContext.SetValue("ui.shop.notification", false, this.world.Type);
        }

        /// <summary>
        /// Shows the land's gold as it stands.
        /// </summary>
        public void Update()
        {
            this.gameDataContext.SetCurrPlayerSoftCurrency(this.dataProvider.GetPlayerSoftCurrency(this.world.Type), this.world.Type);
        }
    }
}
